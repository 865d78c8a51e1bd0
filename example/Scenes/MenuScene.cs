/*
 * Builds menuScene: camera, lights, three terrain pieces, the background, a row of menu planes and
 * input, then the panels under UI Root, whose buttons call methods by class and function name. The
 * panels are main menu, difficulty, controls, calibration, garage, free coins, message box and the
 * transparency overlays. Menu Manager's components are added last, once every widget they look up
 * exists. Panel gives a panel a popup tweener, and Button targets Menu Manager.
 */
using UnityEngine;

// Builds the scene's objects, as the Unity scene would hold them.
public static class MenuScene
{
	/// <summary>
	/// Assigned partway through Build, before the first Button call that passes it as the target.
	/// </summary>
	static GameObject manager;

	public static void Build()
	{
		// Scenery: the camera over the garage planes, their lights and the scrolling terrain.
		GameObject cam = SceneKit.Obj("Main Camera");
		cam.tag = "MainCamera";
		cam.transform.position = new Vector3(0f, 2.52f, -8f);
		SceneKit.Add<Camera>(cam);
		SceneKit.Add<MenuCameraBobber>(cam);
		SceneKit.Add<Light>(SceneKit.Obj("Spotlight"));
		SceneKit.Add<Light>(SceneKit.Obj("Spotlight2"));
		for (int i = 0; i < 3; i++)
			SceneKit.Obj("Terrain" + (i + 1)).transform.position = new Vector3(-i * 400f, -50f, 0f);
		SceneKit.Add<MenuBackground>(SceneKit.Obj("Background"));
		for (int i = 0; i < MenuGlobals.planeCount; i++)
		{
			GameObject plane = SceneKit.Obj("MenuPlane" + i);
			// The planes are spaced MenuGlobals.planeDistance apart along x, starting at the
			// origin.
			plane.transform.position = new Vector3(i * MenuGlobals.planeDistance, 0f, 0f);
			SceneKit.Obj("Propeller", plane);
			SceneKit.Add<MenuAirplaneHandler>(plane);
		}
		SceneKit.Add<MenuInputManager>(SceneKit.Obj("Input Manager"));

		// Created before the UI so Button can target it; its components are added at the end.
		manager = SceneKit.Obj("Menu Manager");
		GameObject ui = SceneKit.Obj("UI Root");

		GameObject main = Panel("panelMainMenu", ui);
		Button("btnPlay", main, "MenuManager", "OnPlayClicked");
		Button("btnGarage", main, "MenuManager", "OnGarageClicked");
		Button("btnControls", main, "MenuManager", "OnControlsClicked");
		Button("btnFreeCoins", main, "MenuManager", "OnFreeCoinsClicked");
		Button("btnRemoveAds", main, "MenuManager", "OnRemoveAdsClicked");
		Button("btnDoubleCoins", main, "MenuManager", "OnDoubleCoinsClicked");
		Button("btnInviteFriends", main, "MenuManager", "OnInviteFriendsClicked");
		// These four buttons pass no target object, only a class name and a method name.
		SceneKit.Button("btnFacebookLogin", main, null, "TPFacebookManager", "Login");
		SceneKit.Button("btnLeaderboards", main, null, "TPGameServicesManager", "ShowLeaderboards");
		SceneKit.Button("btnAchievements", main, null, "TPGameServicesManager", "ShowAchievements");
		SceneKit.Button("btnMoreApps", main, null, "TPChartboostManager", "ShowMoreApps");
		SceneKit.Label("lblDailyMissionLine1", main);
		SceneKit.Label("lblDailyMissionLine2", main);
		for (int i = 1; i <= 5; i++)
			SceneKit.Sprite("imgDailyMissionDay" + i + "Ok", SceneKit.Sprite("imgDailyMissionDay" + i + "Background", main).gameObject);

		GameObject difficulty = SceneKit.Obj("panelDifficulty", ui);
		// panelDifficulty itself gets no popup tweener; only its header gets one, a
		// MenuItemTweenerWithoutAnchor.
		SceneKit.Add<MenuItemTweenerWithoutAnchor>(SceneKit.Label("lblDifficultyHeader", difficulty).gameObject);
		string[] levels = { "Easy", "Normal", "Hard", "Nightmare" };
		for (int i = 0; i < levels.Length; i++)
		{
			GameObject holder = Panel("btnDifficulty" + levels[i] + "Holder", difficulty);
			// Each level gets a holder panel and a button calling "On" + level + "Clicked" on
			// MenuDifficultyManager; for example, Hard calls OnHardClicked.
			Button("btnDifficulty" + levels[i], holder, "MenuDifficultyManager", "On" + levels[i] + "Clicked");
			// Easy has no rank label; Normal, Hard and Nightmare each get one.
			if (i > 0)
				SceneKit.Label("panelDifficultyRank" + levels[i], holder);
		}
		GameObject bottomLeft = SceneKit.Obj("panelDifficultyBottomLeft", difficulty);
		bottomLeft.transform.localPosition = new Vector3(-500f, -300f, 0f);
		SceneKit.Add<MenuItemTweener>(bottomLeft);
		Button("btnDifficultyBack", bottomLeft, "MenuManager", "OnBackClicked");

		GameObject initial = Panel("panelInitialControls", ui);
		for (int i = 1; i <= 3; i++)
			Button("btnInitialControls" + i, initial, "MenuDifficultyManager", "OnInitialControls" + i + "Clicked");
		Button("btnInitialControlsClose", initial, "MenuDifficultyManager", "OnInitialControlsCloseClicked");

		GameObject controls = Panel("panelControls", ui);
		foreach (string name in new string[] { "HorizontalTilt", "HorizontalTouch", "VerticalTilt", "VerticalTouch",
			"VerticalInvertChecked", "VerticalInvertUnchecked", "JoystickLeft", "JoystickRight", "Calibrate" })
			Button("btnControls" + name, controls, "MenuControlsManager", "OnControls" + name + "Clicked");
		// The slider goes to Menu Manager with a method name and no class name.
		SceneKit.Slider("sldControlsSensitivity", controls, manager, "OnControlsSensitivitySliderChange");
		Button("btnControlsBack", controls, "MenuManager", "OnBackClicked");

		GameObject calibration = Panel("panelCalibration", ui);
		SceneKit.Label("lblCalibrationDescription", calibration);
		foreach (string name in new string[] { "Calibrate", "Reset", "Close" })
			Button("btnCalibration" + name, calibration, "MenuControlsManager", "OnCalibration" + name + "Clicked");

		GameObject garage = Panel("panelGarage", ui);
		Button("btnGarageBack", garage, "MenuManager", "OnBackClicked");

		GameObject freeCoins = Panel("panelFreeCoins", ui);
		SceneKit.Label("lblFreeCoinsFacebook", Button("btnFreeCoinsFacebook", freeCoins, "MenuFreeCoinsManager", "OnFreeCoinsFacebookClicked"));
		SceneKit.Sprite("imgFreeCoinsFacebookLiked", freeCoins);
		SceneKit.Label("lblFreeCoinsTwitter", Button("btnFreeCoinsTwitter", freeCoins, "MenuFreeCoinsManager", "OnFreeCoinsTwitterClicked"));
		SceneKit.Sprite("imgFreeCoinsTwitterFollowed", freeCoins);
		SceneKit.Label("lblFreeCoinsVideo", Button("btnFreeCoinsVideo", freeCoins, "MenuFreeCoinsManager", "OnFreeCoinsVideoClicked"));
		// panelDailyReward and its inner panel are bare objects with no components.
		SceneKit.Obj("panelDailyRewardInner", SceneKit.Obj("panelDailyReward", freeCoins));
		Button("btnFreeCoinsBack", freeCoins, "MenuManager", "OnBackClicked");

		GameObject box = Panel("panelMessageBox", ui);
		SceneKit.Label("lblMessageBox", box);
		SceneKit.Label("lblMessageBoxOK", Button("btnMessageBoxOK", box, "MessageBoxManager", "OnMessageBoxOKClicked"));
		Button("btnMessageBoxClose", box, "MessageBoxManager", "OnMessageBoxCloseClicked");

		Transparent("panelTransparency", "transparentBackground", ui);
		Transparent("panelTransparencyStartGame", "transparentBackgroundStartGame", ui);

		// MenuManager first: it finds panels the others hide in their Awake.
		SceneKit.Add<MenuManager>(manager);
		SceneKit.Add<MenuControlsManager>(manager);
		SceneKit.Add<MenuDifficultyManager>(manager);
		SceneKit.Add<MenuFreeCoinsManager>(manager);
		SceneKit.Add<MenuDailyMissionManager>(manager);
		SceneKit.Add<MessageBoxManager>(manager);
		SceneKit.Add<PlaneSelector>(manager);
	}

	static GameObject Panel(string name, GameObject parent)
	{
		GameObject go = SceneKit.Obj(name, parent);
		SceneKit.Add<MenuPopupTweener>(go);
		return go;
	}

	/// <summary>
	/// Every button made here goes to Menu Manager; className picks the component that receives the
	/// call.
	/// </summary>
	static GameObject Button(string name, GameObject parent, string className, string functionName)
	{
		return SceneKit.Button(name, parent, manager, className, functionName);
	}

	static void Transparent(string panel, string background, GameObject parent)
	{
		UISprite sprite = SceneKit.Sprite(background, SceneKit.Obj(panel, parent));
		// Alpha 0, so the overlay starts fully transparent.
		sprite.color = new Color(0f, 0f, 0f, 0f);
	}
}
