using System;
using System.IO;
using UnityEngine;
using Xunit;

public class MissionTests
{
	static string NewFolder()
	{
		string dir = Run.NewFolder();
		Directory.CreateDirectory(dir);
		return dir;
	}

	static void Until(string scene)
	{
		bool loaded = false;
		Action<string> seen = name => loaded |= name == scene;
		Engine.SceneLoaded += seen;
		for (int i = 0; i < 3000 && !loaded; i++) Engine.Frame();
		Engine.SceneLoaded -= seen;
		Assert.True(loaded, scene);
		Engine.Frames(60);
	}

	static void Boot(string dir)
	{
		Host.Out = TextWriter.Null;
		Host.Boot(dir);
		Until("menuScene");
	}

	static void Play()
	{
		Utility.StartGame();
		Until("gameScene");
	}

	static MissionManager Missions() { return GameObject.Find("Main Manager").GetComponent<MissionManager>(); }

	static InGameMissionController Hooks() { return GameObject.Find("Game Manager").GetComponent<InGameMissionController>(); }

	// A lethal hit past the boost window, then save-me skipped; the game-over panel and the award delay follow.
	static void Die(int score)
	{
		Engine.Frames(340);
		Globals.selectedPlane.Hit(DamageSide.Left, 100000);
		Engine.Frames(60);
		Globals.gameStats.score = score;
		Host.Run("click btnSaveMeSkip");
		Engine.Frames(200);
	}

	static void Close(string button)
	{
		Engine.Frames(60);
		Host.Run("click " + button);
		Engine.Frames(60);
	}

	[Fact]
	public void BoostAdvancesOnlyItsMissionsAndIsKeptAcrossRestart()
	{
		string dir = NewFolder();
		Boot(dir);
		Globals.playerStats.totalCoins = 1000;
		Play();

		Host.Run("click btnInGameNoPowerDown");
		Host.Run("click btnInGameHeadStart");
		Engine.Frames(240);
		Hooks().HandleRepair();
		Assert.Equal(new[] { 1, 200, 0 }, Missions().missionProgress);

		Die(0);
		Assert.Contains("text=Buy boosts at the start of a run (1/1)", Host.Run("show lblMission1"));
		Assert.Contains("active", Host.Run("show imgMission2Ok"));
		Assert.Contains("inactive", Host.Run("show imgMission3Ok"));
		Host.Run("click btnPopupMenuHome");
		Until("menuScene");

		Boot(dir);
		Assert.Equal(new[] { 1, 200, 0 }, Missions().missionProgress);
	}

	[Fact]
	public void AwardsAtGameOver()
	{
		Boot(NewFolder());

		// Nothing completed pays nothing and leaves the buttons on.
		Play();
		int coins = Globals.playerStats.totalCoins;
		Die(0);
		Assert.Equal(coins, Globals.playerStats.totalCoins);
		Assert.False(MenuGlobals.isPanelLevelAwardActive || MenuGlobals.isPanelRankAwardActive);
		Assert.Contains("enabled=true", Host.Run("show btnPopupMenuHome"));

		// Experience past the next level pays the level award on its panel.
		Host.Run("click btnPopupMenuRestart");
		Until("gameScene");
		Die(Utility.CalculateExpToNextLevel(1) + 100);
		Assert.Equal(2, Globals.playerStats.level);
		Assert.Equal(100, Globals.playerStats.experience);
		Assert.Equal(coins + Utility.CalculateLevelAwardCoin(2), Globals.playerStats.totalCoins);
		Assert.True(MenuGlobals.isPanelLevelAwardActive);
		Assert.Contains("enabled=false", Host.Run("show btnPopupMenuHome"));
		Assert.Contains("enabled=false", Host.Run("show btnPopupMenuRestart"));
		Close("btnLevelAwardClose");
		Assert.False(MenuGlobals.isPanelRankAwardActive);
		Assert.Contains("enabled=true", Host.Run("show btnPopupMenuHome"));

		// A completed set raises the rank and the multiplier and pays the rank award; rank 3 unlocks Normal.
		coins = Globals.playerStats.totalCoins;
		int gems = Globals.playerStats.totalGems;
		Globals.playerStats.rank = 2;
		Host.Run("click btnPopupMenuRestart");
		Until("gameScene");
		Hooks().HandleRepair();
		Hooks().HandleResurrectionUse();
		Hooks().HandleBossKill();
		Die(0);
		Assert.Equal(3, Globals.playerStats.rank);
		Assert.Equal(2, Globals.playerStats.scoreMultiplier);
		Assert.Equal(coins + 1500, Globals.playerStats.totalCoins);
		Assert.Equal(gems + 3, Globals.playerStats.totalGems);
		Assert.True(MenuGlobals.isPanelRankAwardActive);
		Assert.Equal(new[] { 0, 0, 0 }, Missions().missionProgress);
		// The third run asks for the video ad; it shows after the last panel.
		Assert.Equal(0, Vungle.adsShown);
		Close("btnRankAwardClose");
		Assert.False(MenuGlobals.isPanelRankAwardActive);
		Assert.Equal(1, Vungle.adsShown);

		Host.Run("click btnPopupMenuHome");
		Until("menuScene");
		Assert.Contains("enabled=true", Host.Run("show btnDifficultyNormal"));
		Assert.Contains("enabled=false", Host.Run("show btnDifficultyHard"));
	}

	[Fact]
	public void DailyMissionFollowsBossKillsAndDeadlines()
	{
		Boot(NewFolder());
		Play();
		DailyMission daily = Missions().dailyMission;
		Hooks().HandleBossKill();
		Assert.False(daily.isActive);
		Assert.Equal(DateTime.Today.AddDays(1), daily.timeForNextMission);

		// When its time comes the next day opens; a missed deadline after day 1 goes back to day 1.
		daily.timeForNextMission = DateTime.Now.AddSeconds(-1);
		Engine.Frame();
		Assert.True(daily.isActive);
		Assert.Equal(2, daily.currentDay);
		daily.timeForNextMission = DateTime.Now.AddSeconds(-1);
		Engine.Frame();
		Assert.Equal(1, daily.currentDay);
	}
}
