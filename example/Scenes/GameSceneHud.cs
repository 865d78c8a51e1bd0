/*
 * Builds gameScene's HUD under Panel: the sparkles prefab, transparency overlays, joystick
 * sprites, health, armor and fuel sliders, score counters, target score, power-up buttons, the
 * save-me popup, the pause menu and the message box. It must run after GameScene has created Game
 * Manager and Panel, because it finds both by name. Button wires a click to a method on Game
 * Manager's InGameMenuManager; the message-box buttons target MessageBoxManager instead.
 */
using UnityEngine;

// The gameScene's HUD and panels, as the Unity scene would hold them: the widgets InGameMenuManager
// and MessageBoxManager find by name, under `Panel`, with buttons wired to Game Manager.
public static class GameSceneHud
{
	/// <summary>
	/// Set at the start of Build and read by Button, so Button calls are valid only after that
	/// assignment.
	/// </summary>
	static GameObject manager;

	public static void Build()
	{
		manager = GameObject.Find("Game Manager");
		GameObject panel = GameObject.Find("Panel");
		GameObject sparkles = SceneKit.Prefab("Sparkles");
		SceneKit.Add<ParticleSystem>(sparkles);
		manager.GetComponent<InGameMenuManager>().sparklesPrefab = sparkles;

		// Alpha 0 gives a fully transparent overlay; the second overlay, at 0.8, darkens the view.
		SceneKit.Sprite("transparentBackground", SceneKit.Obj("panelTransparency", panel)).color = new Color(0f, 0f, 0f, 0f);
		SceneKit.Sprite("transparentBackground2", SceneKit.Obj("panelTransparency2", panel)).color = new Color(0f, 0f, 0f, 0.8f);
		SceneKit.Label("lblCountdown", panel);
		SceneKit.Label("lblFuelWarning", panel, "LOW FUEL");
		SceneKit.Label("lblHighScore", panel, "HIGH SCORE");
		foreach (string name in new string[] { "joystick", "joystickBorder", "joystickLeftRight", "joystickUpDown" })
			SceneKit.Sprite(name, panel);
		Button("btnPause", panel, "OnPauseClicked");
		foreach (string side in new string[] { "Left", "Right" })
			Button("btnBossTutorial" + side, SceneKit.Obj("panelBossTutorial" + side, panel), "OnBossTutorialButtonClicked");

		// The constraint T : MenuPopupTweener means MenuItemTweener derives from MenuPopupTweener.
		GameObject left = Tweened<MenuItemTweener>("panelInGameLeft", panel);
		foreach (string name in new string[] { "progHealth", "progArmor", "progFuel" })
			SceneKit.Slider(name, left);
		GameObject right = Tweened<MenuItemTweener>("panelInGameRight", panel);
		// Score, Coin and Gem each get a back sprite and a label that starts at "0".
		foreach (string name in new string[] { "Score", "Coin", "Gem" })
		{
			SceneKit.Sprite("imgInGame" + name + "Back", right);
			SceneKit.Label("lblInGame" + name, right, "0");
		}
		SceneKit.Label("lblInGameCoinMultiplier", right);
		foreach (string name in new string[] { "Boost", "Double", "Half", "FB" })
			SceneKit.Sprite("imgInGameScore" + name, right);

		GameObject target = SceneKit.Obj("panelTargetScore", panel);
		SceneKit.Label("lblTargetScoreName", target);
		SceneKit.Label("lblTargetScoreValue", target);
		SceneKit.Add<UITexture>(SceneKit.Obj("imgTargetScoreAvatar", target));

		foreach (string name in new string[] { "NoPowerDown", "HeadStart", "DoubleCoins", "ScoreBooster", "Repair" })
			SceneKit.Add<MenuPopupTweener>(Button("btnInGame" + name, panel, "On" + name + "Clicked"));
		// Relies on btnInGameRepair having been created in the loop just above.
		SceneKit.Label("labelValueRepair", GameObject.Find("btnInGameRepair"));

		GameObject saveMe = Tweened<MenuPopupTweener>("panelSaveMe", panel);
		Button("btnSaveMe", saveMe, "OnSaveMeClicked");
		Button("btnSaveMeSkip", saveMe, "OnSaveMeSkipClicked");
		SceneKit.Sprite("progSaveMe", saveMe);
		SceneKit.Label("lblSaveMeGemValue", saveMe);
		SceneKit.Label("lblSaveMeLeftValue", saveMe);

		// The menu's buttons and labels sit in an inner object under the tweened panelPopupMenu.
		GameObject inner = SceneKit.Obj("panelPopupMenuInner", Tweened<MenuPopupTweener>("panelPopupMenu", panel));
		foreach (string name in new string[] { "Close", "MusicOn", "MusicOff", "SoundOn", "SoundOff", "Home", "Restart", "FBShare" })
			Button("btnPopupMenu" + name, inner, "OnPopupMenu" + name + "Clicked");
		foreach (string name in new string[] { "Score", "Distance", "Coins", "Multiplier" })
			SceneKit.Label("lblPopupMenu" + name + "Value", inner);
		SceneKit.Label("lblPopupMenuHighScore", inner, "NEW HIGH SCORE");

		GameObject box = Tweened<MenuPopupTweener>("panelMessageBox", panel);
		SceneKit.Label("lblMessageBox", box);
		// The OK label is a child of the OK button.
		SceneKit.Label("lblMessageBoxOK", SceneKit.Button("btnMessageBoxOK", box, manager, "MessageBoxManager", "OnMessageBoxOKClicked"));
		SceneKit.Button("btnMessageBoxClose", box, manager, "MessageBoxManager", "OnMessageBoxCloseClicked");
	}

	static GameObject Button(string name, GameObject parent, string method)
	{
		return SceneKit.Button(name, parent, manager, "InGameMenuManager", method);
	}

	static GameObject Tweened<T>(string name, GameObject parent) where T : MenuPopupTweener
	{
		GameObject go = SceneKit.Obj(name, parent);
		SceneKit.Add<T>(go);
		return go;
	}
}
