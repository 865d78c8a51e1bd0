using UnityEngine;

/// <summary>
/// The player's lasting progress: wallet, lifetime counters, upgrades, permanent purchases and the
/// daily video award. Saved by SaveManager.
/// </summary>
public class PlayerStats
{
	public int totalCoins;
	public int totalGems;
	
	public int lifetimeCoins;
	public int lifetimeGems;
	public int lifetimeKilledBossCount;
	public int lifetimePlayCount;
	public int lifetimePlayTime;
	public int lifetimeResurrected;
	public int lifetimeWatchedVideoCount;
	
	public int localMaxScore;
	
	public int level = 1;
	public int experience;
	public int rank = 1;
	public int scoreMultiplier = 1;
	
	public int saveMeUpgradeCount;
	public int cheaperRepairUpgradeCount;
	
	public bool hasPermanentRemoveAds;
	public bool hasPermanentDoubleCoin;
	
	public bool isDailyVideoAwardActive;
	// Passed on the first check, which then activates the award and moves this a day ahead.
	public System.DateTime timeForNextDailyVideoAward = System.DateTime.Now;
}
