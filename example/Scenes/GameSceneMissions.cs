using UnityEngine;

// The gameScene's mission widgets: the level panel and the three missions on the pause/game-over
// panel, and the level and rank award panels, as the Unity scene would hold them.
public static class GameSceneMissions
{
	public static void Build()
	{
		GameObject gameManager = GameObject.Find("Game Manager");
		GameObject popup = GameObject.Find("panelPopupMenuInner");
		GameObject panel = GameObject.Find("Panel");

		SceneKit.Label("lblLevelValue", popup);
		SceneKit.Label("lblLevelExpValue", popup);
		SceneKit.Slider("progLevel", popup);
		for (int i = 1; i <= 3; i++)
		{
			SceneKit.Label("lblMission" + i, popup);
			SceneKit.Sprite("imgMission" + i + "Ok", popup);
		}

		GameObject level = SceneKit.Obj("panelLevelAward", panel);
		SceneKit.Add<MenuPopupTweener>(level);
		SceneKit.Label("lblLevelAwardLevelValue", level);
		SceneKit.Label("lblLevelAwardCoinValue", level);
		SceneKit.Button("btnLevelAwardClose", level, gameManager, "MissionGUIManager", "OnLevelAwardCloseClicked");

		GameObject rank = SceneKit.Obj("panelRankAward", panel);
		SceneKit.Add<MenuPopupTweener>(rank);
		SceneKit.Label("lblRankAwardRankValue", rank);
		SceneKit.Label("lblRankAwardCoinValue", rank);
		SceneKit.Label("lblRankAwardGemValue", rank);
		SceneKit.Button("btnRankAwardClose", rank, gameManager, "MissionGUIManager", "OnRankAwardCloseClicked");
	}
}
