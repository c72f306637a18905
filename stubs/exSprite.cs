// Small working replacement of the ex2D sprite plug-in, written from its callers in src/: an atlas of
// named elements, and a sprite that shows one of them.
using System;
using UnityEngine;

public class exAtlas
{
	public string[] elements;

	// -1 when the atlas has no element of that name.
	public int GetIndexByName(string name) => Array.IndexOf(elements, name);
}

public class exSprite : Component
{
	public exAtlas atlas;
	// The element shown, -1 for none.
	public int index = -1;

	public void SetSprite(exAtlas newAtlas, int newIndex)
	{
		atlas = newAtlas;
		index = newIndex;
	}
}
