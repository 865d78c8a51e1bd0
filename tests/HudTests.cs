/*
 * Plays runs to check the in-game HUD: tutorials, start boosts, the pause popup and countdown,
 * Save Me, game over and the target score. Boot and Play set up a run, Host.Run sends clicks, keys
 * and app events, Engine.Frames advances time, and Text, Show, Click and Until read labels and
 * widget states or wait for a scene. Key sends Escape, which the tests use to step through
 * tutorials, open the pause popup, skip Save Me and leave game over. Assertions read Globals, the
 * LanguageHelper texts and the recorded PlayGameServices and AdMob calls.
 */
using UnityEngine;
using Xunit;
using static Run;

public class HudTests
{

	/// <summary>
	/// The press is down only in the next frame, so a second frame is run to show its result.
	/// </summary>
	static void Key() { Host.Run("key Escape"); Engine.Frames(2); }

	// Steered into the terrain wall.
	static void Die() { Crash(300); Engine.Frames(2); }

	[Fact]
	public void HudFollowsTheRunAndEachMoveTutorialShowsOnce()
	{
		Boot(); Play(true);
		Assert.True(int.Parse(Text("lblInGameScore")) > 0);
		Engine.Frames(200);
		Assert.Equal(LanguageHelper.GetPutFingerTutorialRightText(), Text("lblMessageBox"));
		float score = Globals.gameStats.score;
		// The score stays the same for 120 frames, so play is held while the finger tutorial is
		// up.
		Engine.Frames(120);
		Assert.Equal(score, Globals.gameStats.score);
		// Escape moves on to the next tutorial, and the game stays in Playing.
		Key();
		Assert.Equal(GameState.Playing, Globals.gameState);
		Assert.Equal(LanguageHelper.GetMoveHorizontalTutorialTouchText(), Text("lblMessageBox"));
		Key();
		Assert.Equal(LanguageHelper.GetMoveVerticalTutorialTouchText(), Text("lblMessageBox"));
		Key();
		Engine.Frames(60);
		Assert.StartsWith("panelMessageBox: inactive", Show("panelMessageBox"));
		// Flown into the rocks.
		Engine.Frames(600);
		Assert.True(Globals.selectedPlane.currentArmor < 100f);
		// The bar shows armor as a fraction, so armor 60 must end in "value=0.6".
		Assert.EndsWith("value=" + Globals.selectedPlane.currentArmor / 100f, Show("progArmor"));

		Key();
		Engine.Frames(60);
		Click("btnPopupMenuRestart", 0);
		Until("gameScene");
		Engine.Frames(300);
		Assert.StartsWith("panelMessageBox: inactive", Show("panelMessageBox"));
	}

	[Fact]
	public void StartBoostsAreBoughtOnceAndRepairMendsTheArmor()
	{
		Boot();
		Globals.playerStats.totalCoins = 1000;
		Globals.playerStats.totalGems = 5;
		// Plane 0 starts with 40 armor, so the repair shows a price of 20 and must bring the armor
		// back to 100.
		GameObject.Find("Main Manager").GetComponent<AirplaneManager>().airplanePrefs[0].currentArmor = 40;
		Play();
		Assert.Equal("20", Text("labelValueRepair"));
		// HeadStart is clicked twice but charged once: in all, coins drop by 520 and gems by 3.
		foreach (string b in new[] { "HeadStart", "HeadStart", "DoubleCoins", "ScoreBooster", "Repair" })
			Host.Run("click btnInGame" + b);
		Assert.Equal(1000 - 500 - 20, Globals.playerStats.totalCoins);
		Assert.Equal(5 - 1 - 2, Globals.playerStats.totalGems);
		Assert.Equal(100f, Globals.selectedPlane.currentArmor);

		Engine.Frames(300);
		Assert.Equal("2X", Text("lblInGameCoinMultiplier"));
		Assert.Equal(ShieldMode.AutoPilot, Globals.selectedPlane.shieldMode);
		Assert.StartsWith("imgInGameScoreBoost: active", Show("imgInGameScoreBoost"));
		Assert.False(GameObject.Find("btnInGameNoPowerDown").GetComponent<MenuPopupTweener>().isIn);
		// The head start ends by itself, the rocks it flew through unfelt.
		Engine.Frames(280);
		Assert.Equal(ShieldMode.NoShield, Globals.selectedPlane.shieldMode);
		Assert.Equal(100f, Globals.selectedPlane.currentArmor);
		Engine.Frames(320);
		Assert.StartsWith("btnInGameNoPowerDown: inactive", Show("btnInGameNoPowerDown"));
	}

	[Fact]
	public void BackgroundPausesCountdownResumesAndRestartAndHomeLeaveUnpaused()
	{
		Boot(); Play();
		Host.Run("background");
		Assert.Equal(GameState.Paused, Globals.gameState);
		// Going to the background pauses the game and brings time almost to a stop.
		Assert.True(Time.timeScale < 0.01f);
		Assert.StartsWith("panelPopupMenu: active", Show("panelPopupMenu"));
		// Clicking the music-on button mutes the music and shows the music-off button in its
		// place.
		Click("btnPopupMenuMusicOn");
		Assert.True(GameObject.Find("Audio Manager").GetComponent<AudioManager>().MusicMute);
		Assert.StartsWith("btnPopupMenuMusicOff: active", Show("btnPopupMenuMusicOff"));

		Key();
		Assert.Equal(GameState.Countdown, Globals.gameState);
		Assert.Equal("3", Text("lblCountdown"));
		// 200 frames (about 3.3 s) run the countdown out from 3 and play resumes.
		Engine.Frames(200);
		Assert.Equal(GameState.Playing, Globals.gameState);
		Assert.StartsWith("lblCountdown: inactive", Show("lblCountdown"));

		Engine.Frames(60);
		Key();
		Engine.Frames(60);
		Click("btnPopupMenuRestart", 0);
		Until("gameScene");
		float score = Globals.gameStats.score;
		Engine.Frames(60);
		// The score must grow by more than 1 in the second after Restart, so the new run is not
		// paused.
		Assert.True(Globals.gameStats.score > score + 1);

		Key();
		Engine.Frames(60);
		Click("btnPopupMenuHome", 0);
		Until("menuScene");
		// Going home from the pause popup puts timeScale back to 1.
		Assert.Equal(1f, Time.timeScale);
	}

	[Fact]
	public void SaveMeCostsTheTablesGemsAndRespawnsAtTheTerrainEntry()
	{
		Boot();
		Globals.playerStats.totalGems = 10;
		Globals.playerStats.saveMeUpgradeCount = 1;
		Play();
		LandscapeManager land = GameObject.Find("Landscape Manager").GetComponent<LandscapeManager>();
		Transform plane = GameObject.FindGameObjectWithTag("Plane0").transform;
		// The first save costs 1 gem and the second 2, leaving 10 - 3 = 7.
		foreach (int price in new[] { 1, 2 })
		{
			Die();
			Assert.Equal(price.ToString(), Text("lblSaveMeGemValue"));
			Engine.Frames(60);
			Host.Run("click btnSaveMe");
			Assert.Equal(GameState.Playing, Globals.gameState);
			Assert.True(Globals.selectedPlane.isAlive);
			Vector3 entry = land.currentTerrainEnterPosition;
			// The plane comes back at the current piece's entry x and z, at height 10.
			Assert.Equal(new Vector3(entry.x, 10, entry.z), plane.position);
			// Hits do not count for 3 s.
			Engine.Frames(170);
			Assert.Equal(0f, Globals.selectedPlane.damageLeft + Globals.selectedPlane.damageRight);
			Engine.Frames(130);
		}
		Assert.Equal(10 - 1 - 2, Globals.playerStats.totalGems);
		Die();
		Engine.Frames(200);
		Assert.StartsWith("panelSaveMe: inactive", Show("panelSaveMe"));
		Assert.StartsWith("panelPopupMenu: active", Show("panelPopupMenu"));
	}

	[Fact]
	public void EscapeSkipsSaveMeThenGameOverPostsKeepsTheBestAndGoesHome()
	{
		Boot(); Play();
		Die();
		Engine.Frames(60);
		// Escape on the Save Me panel skips it; Home stays disabled until the game-over panel has
		// finished.
		Key();
		Assert.StartsWith("panelPopupMenu: active", Show("panelPopupMenu"));
		Assert.EndsWith("enabled=false", Show("btnPopupMenuHome"));
		Engine.Frames(300);
		int score = (int)Globals.gameStats.score;
		Assert.StartsWith("btnPopupMenuClose: inactive", Show("btnPopupMenuClose"));
		// The score is shown with digit grouping, so 12345 is written "12,345" in a culture that
		// groups with commas.
		Assert.Equal(string.Format("{0:#,###0}", score), Text("lblPopupMenuScoreValue"));
		Assert.StartsWith("lblPopupMenuHighScore: active", Show("lblPopupMenuHighScore"));
		Assert.Contains(score, PlayGameServices.submittedScores);
		// One interstitial is shown at game over, and another is ready afterwards.
		Assert.Equal(1, AdMob.interstitialsShown);
		Assert.True(AdMob.isInterstitalReady());
		Assert.NotEqual("", Text("lblMission1"));
		Assert.EndsWith("enabled=true", Show("btnPopupMenuHome"));

		Key();
		Until("menuScene");
		Boot(false);
		// After the second Boot the best score equals this run's score, so the best was kept.
		Assert.Equal(score, Globals.playerStats.localMaxScore);
	}

	[Fact]
	public void TheBarRunningOutShowsGameOverWithNoAdAfterRemoveAds()
	{
		Boot();
		Globals.playerStats.hasPermanentRemoveAds = true;
		Play();
		Die();
		// With no input for 230 frames the Save Me bar runs out, and the game-over popup appears
		// without an ad.
		Engine.Frames(230);
		Assert.StartsWith("btnPopupMenuClose: inactive", Show("btnPopupMenuClose"));
		Assert.EndsWith("enabled=true", Show("btnPopupMenuHome"));
		Assert.Equal(0, AdMob.interstitialsShown);
	}

	[Fact]
	public void BossTutorialsShowOnceEach()
	{
		Boot();
		SkipTutorials();
		// All other tutorials are skipped and both boss flags are cleared, so only the boss
		// tutorials can show.
		Globals.tutorialManager.shownBossTutorial = Globals.tutorialManager.shownBossTutorial2 = false;
		Play(true);
		Wait(() => Globals.gameStats.isInBossMode, 6000);
		Engine.Frames(2);
		Assert.Equal(LanguageHelper.GetBossTutorialLeftText(), Text("lblMessageBox"));
		Key();
		Engine.Frames(2);
		Assert.StartsWith("panelBossTutorialLeft: active", Show("panelBossTutorialLeft"));
		// The boss tutorial panel nearly stops time until its button is clicked.
		Assert.True(Time.timeScale < 0.01f);
		Host.Run("click btnBossTutorialLeft");
		Assert.Equal(1f, Time.timeScale);
		Assert.True(Globals.gameStats.isInBossMode);
		Engine.Frames(60);
		Assert.StartsWith("panelMessageBox: inactive", Show("panelMessageBox"));
		Assert.StartsWith("panelBossTutorialLeft: inactive", Show("panelBossTutorialLeft"));
	}

	[Fact]
	public void TheOwnBestAheadSlidesInAsYouAndOutOncePassed()
	{
		Boot();
		Globals.playerStats.localMaxScore = 300;
		Play();
		Wait(() => Show("panelTargetScore").Contains(": active"), 600);
		Assert.Equal(LanguageHelper.GetYouText(), Text("lblTargetScoreName"));
		Engine.Frames(30);
		// The label shows the points still needed, so at score 120 it reads "180".
		Assert.Equal((300 - (int)Globals.gameStats.score).ToString(), Text("lblTargetScoreValue"));
		Wait(() => Globals.gameStats.score >= 300, 600);
		// Once the score passes 300, the panel is gone within a second.
		Engine.Frames(60);
		Assert.StartsWith("panelTargetScore: inactive", Show("panelTargetScore"));
	}
}
