using UnityEngine;

public class MoveSample : MonoBehaviour {
	void Start () {
		//Define path:
		var path = iTweenPath.GetPath("Path1");
		
		//Move our object based on path:
		iTween.MoveTo(gameObject, iTween.Hash("path", path, "easetype", "easeInOutExpo", "looptype", "pingPong", "time", 5, "orienttopath", true, "lookahead", .1));
	}
}
