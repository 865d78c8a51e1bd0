using UnityEngine;

// Builds the scene's objects, as the Unity scene would hold them.
public static class LoadingScene
{
	public static void Build()
	{
		GameObject panelHints = SceneKit.Obj("panelHints");
		for (int i = 0; i < 14; ++i)
			SceneKit.Sprite("imgHint" + i, panelHints);
		SceneKit.Label("lblHint", panelHints);
		SceneKit.Add<LoadingManager>(SceneKit.Obj("Loading Manager"));
	}
}
