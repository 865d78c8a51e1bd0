using System;
using System.IO;
using UnityEngine;
using Xunit;

public class HudTests
{
	string dir = Run.NewFolder();

	static void Until(string scene)
	{
		Run.Until(scene);
		Engine.Frames(60);
		Assert.Empty(Engine.Errors);
	}

	// A fresh program with the player as `setup` leaves them, then a run; tutorials off unless asked.
	void Start(Action setup = null, bool tutorials = false)
	{
		Directory.CreateDirectory(dir);
		Host.Out = TextWriter.Null;
		Host.Boot(dir);
		Until("menuScene");
		TutorialManager t = Globals.tutorialManager;
		t.shownPutFingerTutorial = t.shownMoveHorizontalTutorial = t.shownMoveVerticalTutorial = !tutorials;
		t.shownBossTutorial = t.shownBossTutorial2 = !tutorials;
		if (setup != null) setup();
		Utility.StartGame();
		Until("gameScene");
	}

	static string Show(string name) { return Host.Run("show " + name).Trim(); }
	static string Text(string name) { string s = Show(name); return s.Substring(s.IndexOf("text=") + 5); }
	static void Key() { Host.Run("key Escape"); Engine.Frames(2); }
	static void Click(string name) { Engine.Frames(60); Host.Run("click " + name); Engine.Frames(2); }
	static void Die() { Globals.selectedPlane.Hit(DamageSide.Left, 10000); Engine.Frames(2); }

	[Fact]
	public void HudFollowsTheRunAndEachMoveTutorialShowsOnce()
	{
		Start(null, true);
		Assert.True(int.Parse(Text("lblInGameScore")) > 0);
		Globals.selectedPlane.Hit(DamageSide.Right, 50);
		Engine.Frames(2);
		Assert.EndsWith("value=0.5", Show("progArmor"));

		Engine.Frames(200);
		Assert.Equal(LanguageHelper.GetPutFingerTutorialRightText(), Text("lblMessageBox"));
		float score = Globals.gameStats.score;
		Engine.Frames(120);
		Assert.Equal(score, Globals.gameStats.score);
		Key();
		Assert.Equal(GameState.Playing, Globals.gameState);
		Assert.Equal(LanguageHelper.GetMoveHorizontalTutorialTouchText(), Text("lblMessageBox"));
		Key();
		Assert.Equal(LanguageHelper.GetMoveVerticalTutorialTouchText(), Text("lblMessageBox"));
		Key();
		Engine.Frames(60);
		Assert.StartsWith("panelMessageBox: inactive", Show("panelMessageBox"));

		Utility.StartGame();
		Until("gameScene");
		Engine.Frames(300);
		Assert.StartsWith("panelMessageBox: inactive", Show("panelMessageBox"));
	}

	[Fact]
	public void StartBoostsAreBoughtOnceAndRepairMendsTheArmor()
	{
		Start(() =>
		{
			Globals.playerStats.totalCoins = 1000;
			Globals.playerStats.totalGems = 5;
			GameObject.Find("Main Manager").GetComponent<AirplaneManager>().airplanePrefs[0].currentArmor = 40;
		});
		Assert.Equal("20", Text("labelValueRepair"));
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
		Engine.Frames(600);
		Assert.StartsWith("btnInGameNoPowerDown: inactive", Show("btnInGameNoPowerDown"));
	}

	[Fact]
	public void PauseCountsDownAndRestartAndHomeLeaveUnpaused()
	{
		Start();
		Key();
		Assert.Equal(GameState.Paused, Globals.gameState);
		Assert.True(Time.timeScale < 0.01f);
		Assert.StartsWith("panelPopupMenu: active", Show("panelPopupMenu"));
		Click("btnPopupMenuMusicOn");
		Assert.True(GameObject.Find("Audio Manager").GetComponent<AudioManager>().MusicMute);
		Assert.StartsWith("btnPopupMenuMusicOff: active", Show("btnPopupMenuMusicOff"));

		Engine.Frames(60);
		Key();
		Assert.Equal(GameState.Countdown, Globals.gameState);
		Assert.Equal("3", Text("lblCountdown"));
		Engine.Frames(200);
		Assert.Equal(GameState.Playing, Globals.gameState);
		Assert.StartsWith("lblCountdown: inactive", Show("lblCountdown"));

		Engine.Frames(60);
		Key();
		Click("btnPopupMenuRestart");
		Until("gameScene");
		float score = Globals.gameStats.score;
		Engine.Frames(60);
		Assert.True(Globals.gameStats.score > score + 1);

		Key();
		Click("btnPopupMenuHome");
		Until("menuScene");
		Assert.Equal(1f, Time.timeScale);
	}

	[Fact]
	public void SaveMeCostsTheTablesGemsAndRespawnsAtTheTerrainEntry()
	{
		Start(() => { Globals.playerStats.totalGems = 10; Globals.playerStats.saveMeUpgradeCount = 1; });
		LandscapeManager land = GameObject.Find("Landscape Manager").GetComponent<LandscapeManager>();
		Transform plane = GameObject.FindGameObjectWithTag("Plane0").transform;
		foreach (int price in new[] { 1, 2 })
		{
			Die();
			Assert.Equal(price.ToString(), Text("lblSaveMeGemValue"));
			Engine.Frames(60);
			Host.Run("click btnSaveMe");
			Assert.Equal(GameState.Playing, Globals.gameState);
			Assert.True(Globals.selectedPlane.isAlive);
			Vector3 entry = land.currentTerrainEnterPosition;
			Assert.Equal(new Vector3(entry.x, 10, entry.z), plane.position);
			Engine.Frames(300);
		}
		Assert.Equal(10 - 1 - 2, Globals.playerStats.totalGems);
		Die();
		Engine.Frames(200);
		Assert.StartsWith("panelSaveMe: inactive", Show("panelSaveMe"));
		Assert.StartsWith("panelPopupMenu: active", Show("panelPopupMenu"));
	}

	[Fact]
	public void SkippingSaveMeShowsGameOverThatPostsAndKeepsTheBest()
	{
		Start();
		Die();
		Click("btnSaveMeSkip");
		Assert.EndsWith("enabled=false", Show("btnPopupMenuHome"));
		Engine.Frames(300);
		int score = (int)Globals.gameStats.score;
		Assert.StartsWith("btnPopupMenuClose: inactive", Show("btnPopupMenuClose"));
		Assert.Equal(string.Format("{0:#,###0}", score), Text("lblPopupMenuScoreValue"));
		Assert.StartsWith("lblPopupMenuHighScore: active", Show("lblPopupMenuHighScore"));
		Assert.Contains(score, PlayGameServices.submittedScores);
		Assert.Equal(1, AdMob.interstitialsShown);
		Assert.True(AdMob.isInterstitalReady());
		Assert.NotEqual("", Text("lblMission1"));
		Assert.EndsWith("enabled=true", Show("btnPopupMenuHome"));

		Click("btnPopupMenuHome");
		Until("menuScene");
		Host.Boot(dir);
		Assert.Equal(score, Globals.playerStats.localMaxScore);
	}

	[Fact]
	public void TheBarRunningOutShowsGameOverWithNoAdAfterRemoveAds()
	{
		Start(() => Globals.playerStats.hasPermanentRemoveAds = true);
		Die();
		Engine.Frames(230);
		Assert.StartsWith("btnPopupMenuClose: inactive", Show("btnPopupMenuClose"));
		Assert.EndsWith("enabled=true", Show("btnPopupMenuHome"));
		Assert.Equal(0, AdMob.interstitialsShown);
	}

	[Fact]
	public void EscapeClosesTheTopLayerFirst()
	{
		Start();
		Die();
		Engine.Frames(60);
		Key();
		Assert.EndsWith("enabled=false", Show("btnPopupMenuHome"));
		Engine.Frames(300);
		Key();
		Until("menuScene");
	}

	[Fact]
	public void FuelWarningBlinksBelowAQuarter()
	{
		Start();
		Globals.selectedPlane.currentFuel = 0.2f * Globals.selectedPlane.maxFuel;
		Engine.Frames(10);
		UILabel warning = GameObject.Find("lblFuelWarning").GetComponent<UILabel>();
		float alpha = warning.color.a;
		Engine.Frames(10);
		Assert.NotEqual(alpha, warning.color.a);
		Globals.selectedPlane.currentFuel = 0.3f * Globals.selectedPlane.maxFuel;
		Engine.Frames(2);
		Assert.StartsWith("lblFuelWarning: inactive", Show("lblFuelWarning"));
	}

	[Fact]
	public void BossTutorialsShowOnceEach()
	{
		Start(() => { TutorialManager t = Globals.tutorialManager; t.shownBossTutorial = t.shownBossTutorial2 = false; });
		for (int i = 0; i < 6000 && !Globals.gameStats.isInBossMode; i++) Engine.Frame();
		Engine.Frames(2);
		Assert.Equal(LanguageHelper.GetBossTutorialLeftText(), Text("lblMessageBox"));
		Key();
		Engine.Frames(2);
		Assert.StartsWith("panelBossTutorialLeft: active", Show("panelBossTutorialLeft"));
		Assert.True(Time.timeScale < 0.01f);
		Host.Run("click btnBossTutorialLeft");
		Assert.Equal(1f, Time.timeScale);
		Assert.True(Globals.gameStats.isInBossMode);
		Engine.Frames(60);
		Assert.StartsWith("panelMessageBox: inactive", Show("panelMessageBox"));
		Assert.StartsWith("panelBossTutorialLeft: inactive", Show("panelBossTutorialLeft"));
	}

	[Fact]
	public void AFriendAheadSlidesInAndOutOncePassed()
	{
		Start(() =>
		{
			TPFacebookManager.fbFriendList.Add(new SocialFriend("8", "Bob", 5000, null, false, false));
			TPFacebookManager.fbFriendList.Add(new SocialFriend("7", "Ann", 300, null, false, false));
		});
		// The nearest friend ahead first, then the next once passed.
		for (int i = 0; i < 600 && !Show("panelTargetScore").Contains(": active"); i++) Engine.Frame();
		Assert.Equal("Ann", Text("lblTargetScoreName"));
		Engine.Frames(30);
		Assert.Equal((300 - (int)Globals.gameStats.score).ToString(), Text("lblTargetScoreValue"));
		for (int i = 0; i < 600 && Globals.gameStats.score < 300; i++) Engine.Frame();
		Engine.Frames(60);
		Assert.Equal("Bob", Text("lblTargetScoreName"));
	}
}
