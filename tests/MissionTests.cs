/*
 * Plays whole runs to check that mission sets, level, rank, coins and gems are paid at game over
 * and shown in order. It also checks that a saved daily mission reopens correctly after a restart.
 * Missions and Die are shared with StartTests.
 */
using System;
using UnityEngine;
using Xunit;
using static Run;

public class MissionTests
{
	internal static MissionManager Missions() { return GameObject.Find("Main Manager").GetComponent<MissionManager>(); }

	/// <summary>
	/// Crashes the plane and lets 60 frames pass so the save-me panel is up.
	/// </summary>
	internal static void Die() { Crash(3600); Engine.Frames(60); }

	[Fact]
	public void PlayCompletesTheMissionSetsAndGameOverPaysLevelAndRank()
	{
		Boot();
		PlayerStats p = Globals.playerStats;
		// Experience is one short of 4000 so this run levels up, and the local best of 1 is beaten
		// by any score. gamesPlayed at 1 makes the second run below the third game.
		p.totalCoins = 1000;
		p.localMaxScore = 1;
		p.experience = 3999;
		Globals.selectedPlane.index = 2;
		GameObject.Find("Main Manager").GetComponent<AirplaneManager>().airplanePrefs[2].currentArmor = 10;
		Globals.gamesPlayed = 1;

		// Rank 1: a boost bought (coins spent), the best beaten.
		Play();
		// Bought boosts count when their window closes.
		Click("btnInGameNoPowerDown", 240);
		Die();
		Click("btnSaveMeSkip", 200);
		Assert.Equal(2, p.level);
		Assert.Equal(2, p.rank);
		Assert.Equal(2, p.scoreMultiplier);
		// 1000 - 200 + 500 for level 2 + 1000 for rank 2.
		Assert.Equal(2300, p.totalCoins);
		Assert.Equal(2, p.totalGems);
		Assert.True(MenuGlobals.isPanelLevelAwardActive);
		// Home stays disabled while the award panels are up. The level award comes first, then the
		// rank award.
		Assert.Contains("disabled", Click("btnPopupMenuHome"));
		Click("btnLevelAwardClose");
		Assert.True(MenuGlobals.isPanelRankAwardActive);
		Click("btnRankAwardClose");
		// The label shows the next set's first mission with its progress.
		Assert.Equal(Localization.Localize("Mission2") + " (0/1)", Text("lblMission1"));

		// Rank 2: a repair, a boss killed by held fire (high and aside of the obstacles), a save-me.
		Host.Run("click btnPopupMenuRestart");
		Until("gameScene");
		Engine.Frames(60);
		Host.Run("click btnInGameRepair");
		Host.Run("touch 900 360");
		Engine.Frame();
		Host.Run("touch 1100 560");
		Engine.Frames(21);
		Host.Run("touch 200 360");
		Wait(() => Globals.gameStats.isInBossMode, 3600);
		Wait(() => !Globals.gameStats.isInBossMode, 3600);
		// Killing the boss completes the daily mission: it goes inactive and the next one is due
		// at midnight.
		DailyMission daily = Missions().dailyMission;
		Assert.False(daily.isActive);
		Assert.Equal(DateTime.Today.AddDays(1), daily.timeForNextMission);
		Die();
		// Save-me revives once, so the second crash ends the game.
		Host.Run("click btnSaveMe");
		Die();
		Engine.Frames(300);
		Assert.Equal(3, p.rank);
		// The finished set resets progress to zeros. This run gives a rank award but no level
		// award.
		Assert.Equal(new[] { 0, 0, 0 }, Missions().missionProgress);
		Assert.False(MenuGlobals.isPanelLevelAwardActive);
		Assert.True(MenuGlobals.isPanelRankAwardActive);
		// The third game asks for the video ad; it shows after the last panel.
		Assert.Equal(0, Vungle.adsShown);
		Click("btnRankAwardClose");
		Assert.Equal(1, Vungle.adsShown);
	}

	/// <summary>
	/// Writes a daily mission whose next time passed one second ago, stored as DateTime.ToBinary
	/// text. It then restarts on those prefs and returns the loaded mission.
	/// </summary>
	static DailyMission Restart(int day, bool active)
	{
		PlayerPrefs.SetInt("DailyMission.currentDay", day);
		PlayerPrefs.SetInt("DailyMission.isActive", active ? 1 : 0);
		PlayerPrefs.SetString("DailyMission.timeForNextMission", DateTime.Now.AddSeconds(-1).ToBinary().ToString());
		PlayerPrefs.Save();
		Boot(false);
		return Missions().dailyMission;
	}

	[Fact]
	public void ASavedDailyMissionOpensTheNextDayOrMissedFallsBackToDayOne()
	{
		Boot();
		DailyMission daily = Restart(2, false);
		// A finished day 2 opens day 3, active with 24 hours to go. A still-active day 3 whose
		// time has passed was missed, so it falls back to day 1.
		Assert.Equal(3, daily.currentDay);
		Assert.True(daily.isActive);
		Assert.InRange((daily.timeForNextMission - DateTime.Now).TotalHours, 23.9, 24);
		Assert.Equal(1, Restart(3, true).currentDay);
	}
}
