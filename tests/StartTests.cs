using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using static Run;

public class StartTests
{
	static StringWriter Boot(string dir)
	{
		StringWriter output = new StringWriter();
		Host.Out = output;
		Host.Boot(dir);
		return output;
	}

	static void Until(string scene)
	{
		Run.Until(scene, 600);
	}

	static HandicapPoolManager Pools() { return GameObject.Find("Main Manager").GetComponent<HandicapPoolManager>(); }

	static string HintShown() { return Host.Run("show lblHint").Trim(); }

	[Fact]
	public void StartReachesTheMenuThroughLoadingAndBuildsThePoolsOnce()
	{
		StringWriter output = Boot(NewFolder());
		Until("menuScene");
		Assert.Equal(new[] { "scene: mainScene", "scene: loadingScene", "scene: menuScene" },
			output.ToString().Split('\n').Where(l => l.StartsWith("scene:")).Select(l => l.Trim()));
		Assert.Empty(Engine.Errors);
		Assert.Equal(220, Pools().turretAmmoPool.Count);
		Assert.Equal(3, GameObject.Find("Main Manager").GetComponent<TerrainPoolManager>().goStraightTerrains.Count);

		Utility.LoadScene("menuScene", false);
		Until("loadingScene");
		Until("menuScene");
		Assert.Equal(220, Pools().turretAmmoPool.Count);
		Assert.NotNull(GameObject.Find("Audio Manager"));
		Assert.False(MainManager.isJoystickConnected);
	}

	[Fact]
	public void LoadingShowsTheHintAfterTheLastOneAndWraps()
	{
		Boot(NewFolder());
		Engine.Frames(10);
		Assert.Equal("lblHint: active text=" + Localization.Localize("Hint0"), HintShown());
		Assert.Equal("imgHint0: active", Host.Run("show imgHint0").Trim());
		Assert.Equal("imgHint1: inactive", Host.Run("show imgHint1").Trim());
		Engine.Frames(40);
		Assert.Equal("loadingScene", Application.loadedLevelName);
		Until("menuScene");

		PlayerPrefs.SetInt("LastHintIndex", 12);
		Utility.LoadScene("menuScene", true);
		Engine.Frames(10);
		Assert.Equal("lblHint: active text=" + Localization.Localize("Hint13"), HintShown());
		Until("menuScene");

		Utility.LoadScene("menuScene", true);
		Engine.Frames(10);
		Assert.Equal("lblHint: active text=" + Localization.Localize("Hint0"), HintShown());
	}

	[Fact]
	public void AHintWithoutItsImageStillShowsItsText()
	{
		Boot(NewFolder());
		Until("menuScene");
		Engine.SceneLoaded += name => { if (name == "loadingScene") GameObject.Find("imgHint1").SetActive(false); };
		Utility.LoadScene("menuScene", true);
		Engine.Frames(10);
		Assert.Equal("lblHint: active text=" + Localization.Localize("Hint1"), HintShown());
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void LoadingWithoutAHintShowsNoneAndKeepsTheHintOrder()
	{
		Boot(NewFolder());
		Until("menuScene");
		Utility.LoadScene("menuScene", false);
		Engine.Frames(2);
		Assert.Equal("lblHint: inactive text=", HintShown());
		Until("menuScene");
		Assert.Equal(0, PlayerPrefs.GetInt("LastHintIndex"));
	}

	[Fact]
	public void SavedGraphicsAndImmersiveSettingsAreAppliedAtStart()
	{
		string dir = NewFolder();
		Boot(dir);
		Assert.Equal(60, Application.targetFrameRate);
		Assert.Equal(1, QualitySettings.GetQualityLevel());
		Assert.False(ImmersiveMode.isOn);

		Globals.graphicsQuality = GraphicsQuality.Low;
		Globals.isImmersiveModeOn = true;
		SaveManager.SaveSettings();
		SaveManager.SaveAllGameData();
		Application.targetFrameRate = 30;
		Boot(dir);
		Assert.Equal(-1, Application.targetFrameRate);
		Assert.True(ImmersiveMode.isOn);
	}

	[Fact]
	public void ImmersiveModeIsNotAppliedWhereUnsupported()
	{
		Boot(NewFolder());
		ImmersiveMode.supported = false;
		Globals.isImmersiveModeOn = true;
		Globals.ApplyImmersiveMode();
		Assert.False(ImmersiveMode.isOn);
	}

	[Fact]
	public void GUIButtonCallsTheInstanceMethodOrTheStaticMethod()
	{
		Boot(NewFolder());
		Until("menuScene");
		GameObject mainManager = GameObject.Find("Main Manager");
		Pools().turretAmmoPool[0].transform.position = Vector3.zero;
		SceneKit.Button("btnTestPool", null, mainManager, "HandicapPoolManager", "ResetPool");
		SceneKit.Button("btnTestResume", null, null, "Utility", "ResumeGame");

		Host.Run("click btnTestPool");
		Assert.Equal(100000f, Pools().turretAmmoPool[0].transform.position.y);

		Utility.PauseGame();
		Host.Run("click btnTestResume");
		Assert.Equal(1f, Time.timeScale);
	}

	[Fact]
	public void GUIButtonWithAnUnknownClassFailsOnClick()
	{
		Boot(NewFolder());
		Until("menuScene");
		SceneKit.Button("btnTestUnknown", null, null, "NoSuchClass", "Run");
		Host.Run("click btnTestUnknown");
		Assert.Contains(Engine.Errors, e => e.Contains("NullReferenceException"));
	}

	[Fact]
	public void UtilityFormulasFollowTheirComments()
	{
		Boot(NewFolder());
		Globals.selectedPlane.index = 0;
		Assert.Equal(2000, Utility.CalculateUpgradeCost(0, 20));
		Assert.Equal(500, Utility.CalculateUpgradeCost(0, 90));
		Assert.Equal(0, Utility.CalculatePlaneCost());
		Globals.selectedPlane.index = 1;
		Globals.playerStats.cheaperRepairUpgradeCount = 2;
		Assert.Equal(54, Utility.CalculateRepairCost(40, 100));
		Globals.selectedPlane.index = 2;
		Assert.Equal(45000, Utility.CalculatePlaneCost());
		Assert.Equal(4000, Utility.CalculateShopUgradeCost(3));
		Assert.Equal(500, Utility.CalculateLevelAwardCoin(2));
		Assert.Equal(1500, Utility.CalculateRankAwardCoin(3));
		Assert.Equal(5, Utility.CalculateRankAwardGem(7));
		Assert.Equal(8000, Utility.CalculateExpToNextLevel(2));
		Assert.Equal(60, Utility.CalculateSaveMePrice(8));

		Globals.gameStats.selectedDifficulty = 3;
		Assert.Equal(2.2f, Utility.GetDamageCoeffByDifficulty());
		Assert.Equal(5.5f, Utility.GetScoreCoeffByDifficulty());
		Assert.Equal(36, Utility.GetStartDifficultyByDifficulty());
	}

	[Fact]
	public void SavedProgressIsThereAfterARestart()
	{
		string dir = NewFolder();
		Boot(dir);
		Until("menuScene");
		Globals.playerStats.totalCoins = 1234;
		Globals.playerStats.totalGems = 7;
		Globals.controlSettings.horizontalControllerMode = ControllerMode.Tilt;
		Globals.controlSettings.sensitivity = 0.8f;
		Globals.tutorialManager.shownBossTutorial = true;
		Globals.playerActions.everShownInitialControls = true;
		Globals.selectedPlane.index = 2;
		GameObject.Find("Main Manager").GetComponent<AirplaneManager>().airplanePrefs[2].currentArmor = 55;
		SaveManager.SavePlayerStats();
		SaveManager.SaveSettings();
		SaveManager.SaveTutorialManager();
		SaveManager.SavePlayerActions();
		SaveManager.SaveSelectedPlaneIndex();
		SaveManager.SavePlaneStats(2);
		SaveManager.SaveAllGameData();

		Boot(dir);
		Assert.Equal(1234, Globals.playerStats.totalCoins);
		Assert.Equal(7, Globals.playerStats.totalGems);
		Assert.Equal(ControllerMode.Tilt, Globals.controlSettings.horizontalControllerMode);
		Assert.Equal(0.8f, Globals.controlSettings.sensitivity);
		Assert.True(Globals.tutorialManager.shownBossTutorial);
		Assert.False(Globals.tutorialManager.shownLowFuelTutorial);
		Assert.True(Globals.playerActions.everShownInitialControls);
		Assert.Equal(2, Globals.selectedPlane.index);
		Assert.Equal(55, GameObject.Find("Main Manager").GetComponent<AirplaneManager>().airplanePrefs[2].currentArmor);
	}

	[Fact]
	public void ASecondMainManagerDestroysItself()
	{
		Boot(NewFolder());
		Until("menuScene");
		GameObject second = SceneKit.Obj("Main Manager");
		SceneKit.Add<HandicapPoolManager>(second);
		SceneKit.Add<MainManager>(second);
		Engine.Frames(5);
		Assert.Equal("menuScene", Application.loadedLevelName);
		Assert.Equal(220, Pools().turretAmmoPool.Count);
		Assert.True(second == null);
	}
}
