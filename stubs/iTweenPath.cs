// Small working replacement of iTween's path component, written from its caller (MoveSample): a named
// path of nodes that registers itself on Awake, and GetPath to look one up by its name.
using System.Collections.Generic;
using UnityEngine;

public class iTweenPath : MonoBehaviour
{
	public string pathName = "";
	public List<Vector3> nodes = new List<Vector3>();
	private static Dictionary<string, iTweenPath> paths = new Dictionary<string, iTweenPath>();

	void Awake()
	{
		paths[pathName] = this;
	}

	public static Vector3[] GetPath(string requestedName)
	{
		return paths[requestedName].nodes.ToArray();
	}
}
