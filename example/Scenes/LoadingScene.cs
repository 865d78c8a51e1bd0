using UnityEngine;

// Builds the scene's objects, as the Unity scene would hold them.
public static class LoadingScene
{
	public static void Build()
	{
	}
}
