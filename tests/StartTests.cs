/*
 * Checks the program's start: the scene order, the pools ready for a run, the loading hints, saved
 * graphics settings, button dispatch, Utility's formulas, and that play progress survives a
 * restart.
 */
using System.IO;
using UnityEngine;
using Xunit;
using static Run;

public class StartTests
{
	[Fact]
	public void StartGoesThroughLoadingToTheMenuAndItsManagersServeARun()
	{
		StringWriter output = new StringWriter();
		Boot(true, () => Host.Out = output);
		// Every start passes through the loading scene before the menu.
		Assert.StartsWith("scene: loadingScene\nscene: menuScene\n", output.ToString());
		Play();
		Assert.Equal(220, GameObject.Find("Main Manager").GetComponent<HandicapPoolManager>().turretAmmoPool.Count);
	}

	// The hint on the loading screen of a start, and whether the second hint's image is up.
	static string StartHint(bool fresh)
	{
		string hint = null;
		// The boot callback waits 10 frames into loading, then reads the hint text and the second
		// hint image's state. Boot's first argument chooses a fresh profile.
		Boot(fresh, () => { Engine.Frames(10); hint = Text("lblHint") + Show("imgHint1"); });
		return hint;
	}

	[Fact]
	public void EachStartShowsTheHintAfterTheLastShownAndWraps()
	{
		Assert.Equal(Localization.Localize("Hint0") + "imgHint1: inactive", StartHint(true));
		// A run's loading, without a hint, keeps the order; the hint index reaches the disk on quit.
		Play();
		Host.Quit();
		Assert.Equal(Localization.Localize("Hint1") + "imgHint1: active", StartHint(false));
		// A saved index of 13 makes the next start wrap back to Hint0.
		PlayerPrefs.SetInt("LastHintIndex", 13);
		PlayerPrefs.Save();
		Assert.Equal(Localization.Localize("Hint0") + "imgHint1: inactive", StartHint(false));
	}

	[Fact]
	public void SavedLowGraphicsAndImmersiveModeAreAppliedAtStart()
	{
		Boot();
		Assert.Equal(60, Application.targetFrameRate);
		PlayerPrefs.SetInt("GraphicsQuality", (int)GraphicsQuality.Low);
		PlayerPrefs.SetInt("ImmersiveMode", 1);
		PlayerPrefs.Save();
		Boot(false);
		// The saved low quality sets targetFrameRate to -1, which in Unity means the platform
		// default.
		Assert.Equal(-1, Application.targetFrameRate);
		Assert.True(ImmersiveMode.isOn);
	}

	[Fact]
	public void GUIButtonCallsItsInstanceMethodOrItsStaticMethod()
	{
		Boot();
		// One button of each kind is clicked, and each must reach its handler.
		Assert.Contains("more apps shown", Click("btnMoreApps"));
		Click("btnPlay");
		Assert.Equal("panelDifficulty: active", Show("panelDifficulty"));
	}

	[Fact]
	public void UtilityFormulasFollowTheirComments()
	{
		// Some costs depend on the selected plane, so its index is set before each such call.
		Globals.selectedPlane.index = 0;
		Assert.Equal(2000, Utility.CalculateUpgradeCost(0, 20));
		Assert.Equal(500, Utility.CalculateUpgradeCost(0, 90));
		Globals.selectedPlane.index = 2;
		Assert.Equal(45000, Utility.CalculatePlaneCost());
		Globals.selectedPlane.index = 1;
		Globals.playerStats.cheaperRepairUpgradeCount = 2;
		Assert.Equal(54, Utility.CalculateRepairCost(40, 100));
		Assert.Equal(4000, Utility.CalculateShopUpgradeCost(3));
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
	public void ProgressMadeByPlayIsThereAfterARestart()
	{
		Boot();
		Globals.playerStats.totalCoins = 1000;
		Globals.playerStats.experience = 3999;
		// Past the last mission set the table starts over.
		Globals.playerStats.rank = 7;
		// A flick in the garage picks the next plane.
		Click("btnGarage");
		Host.Run("touch 600 360");
		Engine.Frames(2);
		Host.Run("touch 400 360");
		Engine.Frames(2);
		Host.Run("release");
		Engine.Frames(60);
		Click("btnGarageBack");
		Click("btnControls");
		Click("btnControlsVerticalInvertUnchecked");
		Click("btnControlsBack");
		Play();
		Host.Run("click btnInGameHeadStart");
		Click("btnInGameNoPowerDown", 240);
		MissionTests.Die();
		Click("btnSaveMeSkip", 300);
		Click("btnLevelAwardClose");
		Click("btnPopupMenuHome");

		// Restart on the saved prefs to see what the menu and the run wrote.
		Boot(false);
		Assert.True(Globals.controlSettings.verticalInvert);
		Assert.Equal(1, Globals.selectedPlane.index);
		// 1000 - 700 for the boosts + 500 for level 2; the missions are capped at their targets.
		Assert.Equal(800, Globals.playerStats.totalCoins);
		Assert.Equal(2, Globals.playerStats.level);
		Assert.Equal(new[] { 1, 200, 0 }, MissionTests.Missions().missionProgress);
	}
}
