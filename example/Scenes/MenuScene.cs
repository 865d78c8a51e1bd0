using UnityEngine;

// Builds the scene's objects, as the Unity scene would hold them.
public static class MenuScene
{
	public static void Build()
	{
	}
}
