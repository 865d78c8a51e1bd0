/*
 * Builds mainScene's Main Manager and a separate Audio Manager. FillPools fills the pool prefab
 * lists right after the pool components are added and before the mission and airplane managers are
 * added.
 */
using UnityEngine;

// Builds the scene's objects, as the Unity scene would hold them.
public static class MainScene
{
	public static void Build()
	{
		GameObject mainManager = SceneKit.Obj("Main Manager");
		SceneKit.Add<MainManager>(mainManager).defaultAvatarTexture = new Texture2D(64, 64);
		HandicapPoolManager handicaps = SceneKit.Add<HandicapPoolManager>(mainManager);
		TerrainPoolManager terrains = SceneKit.Add<TerrainPoolManager>(mainManager);
		GameScene.FillPools(handicaps, terrains);
		SceneKit.Add<MissionManager>(mainManager);
		SceneKit.Add<AirplaneManager>(mainManager);
		
		SceneKit.Add<AudioManager>(SceneKit.Obj("Audio Manager"));
	}
}
