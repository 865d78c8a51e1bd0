/*
 * Wraps the PlayGameServices plugin in static methods for sign-in, sign-out, score submission,
 * achievement unlocking, and the built-in achievement and leaderboard screens. Nothing is cached
 * here: IsGameServiceAvailable asks PlayGameServices.isSignedIn() afresh every time it guards a
 * call. PostScore and PostAchievement return silently while signed out, so callers should run
 * AuthenticateGooglePlay first; anything posted while signed out is dropped and never queued.
 * PostAchievement also reads lifetime totals from Globals.playerStats alongside its score
 * argument.
 */
using UnityEngine;

// This class handles services from Google Play / Game Center e.g. leaderboards and achievements
public class TPGameServicesManager {
	
	// iOS Game Center Leaderboard ID
	private const string GS_LEADERBOARD_ID_IOS = "com.quadelor.wingsonfiregame.topscores";
	// android top scores id
	private const string GS_LEADERBOARD_ID_ANDROID = "YOUR_GPG_LEADERBOARD_ID";

	// iOS Game Center Achievements
	private const string GS_ACHIEVEMENT_2K_IOS   = "com.quadelor.wingsonfiregame.ach2k";
	private const string GS_ACHIEVEMENT_5K_IOS   = "com.quadelor.wingsonfiregame.ach5k";
	private const string GS_ACHIEVEMENT_10K_IOS  = "com.quadelor.wingsonfiregame.ach10k";
	private const string GS_ACHIEVEMENT_25K_IOS  = "com.quadelor.wingsonfiregame.ach25k";
	private const string GS_ACHIEVEMENT_50K_IOS  = "com.quadelor.wingsonfiregame.ach50k";
	private const string GS_ACHIEVEMENT_100K_IOS = "com.quadelor.wingsonfiregame.ach100k";
	private const string GS_ACHIEVEMENT_250K_IOS = "com.quadelor.wingsonfiregame.ach250k";
	private const string GS_ACHIEVEMENT_500K_IOS = "com.quadelor.wingsonfiregame.ach500k";
	private const string GS_ACHIEVEMENT_1M_IOS   = "com.quadelor.wingsonfiregame.ach1m";
	private const string GS_ACHIEVEMENT_5M_IOS   = "com.quadelor.wingsonfiregame.ach5m";
	private const string GS_ACHIEVEMENT_COIN_COLLECTOR_IOS  = "";
	private const string GS_ACHIEVEMENT_COIN_HOLDER_IOS     = "";
	private const string GS_ACHIEVEMENT_RICH_PILOT_IOS      = "";
	private const string GS_ACHIEVEMENT_NOVICE_MINER_IOS    = "";
	private const string GS_ACHIEVEMENT_SENIOR_MINER_IOS    = "";
	private const string GS_ACHIEVEMENT_TREASURE_HUNTER_IOS = "";
	private const string GS_ACHIEVEMENT_RESURRECTOR_IOS     = "";
	private const string GS_ACHIEVEMENT_LIFE_SAVER_IOS      = "";
	private const string GS_ACHIEVEMENT_ANGEL_WINGS_IOS     = "";
	private const string GS_ACHIEVEMENT_BOSS_KILLER_IOS     = "";
	private const string GS_ACHIEVEMENT_BOSS_HUNTER_IOS     = "";
	private const string GS_ACHIEVEMENT_KILLING_MACHINE_IOS = "";

	// android achievements
	private const string GS_ACHIEVEMENT_2K_ANDROID   = "YOUR_GPG_ACHIEVEMENT_2K_ID";
	/// <summary>
	/// PostAchievement passes each Android ID below to unlockAchievement under its own threshold,
	/// so changing an ID here changes which Play Games achievement that threshold unlocks.
	/// </summary>
	private const string GS_ACHIEVEMENT_5K_ANDROID   = "YOUR_GPG_ACHIEVEMENT_5K_ID";
	private const string GS_ACHIEVEMENT_10K_ANDROID  = "YOUR_GPG_ACHIEVEMENT_10K_ID";
	private const string GS_ACHIEVEMENT_25K_ANDROID  = "YOUR_GPG_ACHIEVEMENT_25K_ID";
	private const string GS_ACHIEVEMENT_50K_ANDROID  = "YOUR_GPG_ACHIEVEMENT_50K_ID";
	private const string GS_ACHIEVEMENT_100K_ANDROID = "YOUR_GPG_ACHIEVEMENT_100K_ID";
	private const string GS_ACHIEVEMENT_250K_ANDROID = "YOUR_GPG_ACHIEVEMENT_250K_ID";
	private const string GS_ACHIEVEMENT_500K_ANDROID = "YOUR_GPG_ACHIEVEMENT_500K_ID";
	private const string GS_ACHIEVEMENT_1M_ANDROID   = "YOUR_GPG_ACHIEVEMENT_1M_ID";
	private const string GS_ACHIEVEMENT_5M_ANDROID   = "YOUR_GPG_ACHIEVEMENT_5M_ID";
	/// <summary>
	/// These twelve come in four groups of three, one group per lifetime counter: coins, gems,
	/// resurrections and boss kills. In PostAchievement each group unlocks at rising thresholds.
	/// </summary>
	private const string GS_ACHIEVEMENT_COIN_COLLECTOR_ANDROID  = "YOUR_GPG_ACHIEVEMENT_COIN_COLLECTOR_ID";
	private const string GS_ACHIEVEMENT_COIN_HOLDER_ANDROID     = "YOUR_GPG_ACHIEVEMENT_COIN_HOLDER_ID";
	private const string GS_ACHIEVEMENT_RICH_PILOT_ANDROID      = "YOUR_GPG_ACHIEVEMENT_RICH_PILOT_ID";
	private const string GS_ACHIEVEMENT_NOVICE_MINER_ANDROID    = "YOUR_GPG_ACHIEVEMENT_NOVICE_MINER_ID";
	private const string GS_ACHIEVEMENT_SENIOR_MINER_ANDROID    = "YOUR_GPG_ACHIEVEMENT_SENIOR_MINER_ID";
	private const string GS_ACHIEVEMENT_TREASURE_HUNTER_ANDROID = "YOUR_GPG_ACHIEVEMENT_TREASURE_HUNTER_ID";
	private const string GS_ACHIEVEMENT_RESURRECTOR_ANDROID     = "YOUR_GPG_ACHIEVEMENT_RESURRECTOR_ID";
	private const string GS_ACHIEVEMENT_LIFE_SAVER_ANDROID      = "YOUR_GPG_ACHIEVEMENT_LIFE_SAVER_ID";
	private const string GS_ACHIEVEMENT_ANGEL_WINGS_ANDROID     = "YOUR_GPG_ACHIEVEMENT_ANGEL_WINGS_ID";
	private const string GS_ACHIEVEMENT_BOSS_KILLER_ANDROID     = "YOUR_GPG_ACHIEVEMENT_BOSS_KILLER_ID";
	private const string GS_ACHIEVEMENT_BOSS_HUNTER_ANDROID     = "YOUR_GPG_ACHIEVEMENT_BOSS_HUNTER_ID";
	private const string GS_ACHIEVEMENT_KILLING_MACHINE_ANDROID = "YOUR_GPG_ACHIEVEMENT_KILLING_MACHINE_ID";


	public static void AuthenticateGameCenter()
	{
	}

	// Sign in to Google Play Games is not already authenticated
	public static void AuthenticateGooglePlay()
	{
		// The sign-in check makes repeated calls harmless: authenticate is only started while the
		// player is signed out.
		if(!IsGameServiceAvailable()) PlayGameServices.authenticate();
	}

	public static void SignOutGooglePlay()
	{
		// A call while already signed out does nothing.
		if(IsGameServiceAvailable()) PlayGameServices.signOut();
	}

	// Check if signed into game services
	public static bool IsGameServiceAvailable() 
	{
		// Every guard in this class goes through here, so sign-in state is always current rather
		// than remembered.
		return PlayGameServices.isSignedIn();	
	}

	// Post the high score leaderboard
	public static void PostScore(int score) 
	{		
		// A score posted while signed out is discarded, and nothing retries it after a later
		// sign-in.
		if(!IsGameServiceAvailable()) return;

		// The Android leaderboard ID is used unconditionally, with no platform branch.
		PlayGameServices.submitScore(GS_LEADERBOARD_ID_ANDROID,score);
	}

	// Post achievements
	// This is simple method that checks if the achievement should be unlocked
	public static void PostAchievement(int score) 
	{
		if(!IsGameServiceAvailable()) return;

		// The checks are independent ifs rather than else-if, so one call unlocks every tier at or
		// below the score. For example, a score of 60000 unlocks the 2K, 5K, 10K, 25K and 50K
		// tiers and stops before 100000. Tiers unlocked on earlier calls are requested again on
		// every call.
		if(score >=   2000) PlayGameServices.unlockAchievement(GS_ACHIEVEMENT_2K_ANDROID,true);
		if(score >=   5000) PlayGameServices.unlockAchievement(GS_ACHIEVEMENT_5K_ANDROID,true);
		if(score >=  10000) PlayGameServices.unlockAchievement(GS_ACHIEVEMENT_10K_ANDROID,true);
		if(score >=  25000) PlayGameServices.unlockAchievement(GS_ACHIEVEMENT_25K_ANDROID,true);
		if(score >=  50000) PlayGameServices.unlockAchievement(GS_ACHIEVEMENT_50K_ANDROID,true);
		if(score >= 100000) PlayGameServices.unlockAchievement(GS_ACHIEVEMENT_100K_ANDROID,true);
		if(score >= 250000) PlayGameServices.unlockAchievement(GS_ACHIEVEMENT_250K_ANDROID,true);
		if(score >= 500000) PlayGameServices.unlockAchievement(GS_ACHIEVEMENT_500K_ANDROID,true);
		if(score >= 1000000) PlayGameServices.unlockAchievement(GS_ACHIEVEMENT_1M_ANDROID,true);
		if(score >= 5000000) PlayGameServices.unlockAchievement(GS_ACHIEVEMENT_5M_ANDROID, true);

		// These tiers ignore the score and read lifetime totals, so they can unlock after a
		// low-scoring run once a total crosses a threshold. For example, lifetimeCoins of 6000
		// unlocks the 500 and 5000 tiers but not 75000. Globals.playerStats must be non-null here
		// or the call throws.
		if (Globals.playerStats.lifetimeCoins >= 500) PlayGameServices.unlockAchievement(GS_ACHIEVEMENT_COIN_COLLECTOR_ANDROID, true);
		if (Globals.playerStats.lifetimeCoins >= 5000) PlayGameServices.unlockAchievement(GS_ACHIEVEMENT_COIN_HOLDER_ANDROID, true);
		if (Globals.playerStats.lifetimeCoins >= 75000) PlayGameServices.unlockAchievement(GS_ACHIEVEMENT_RICH_PILOT_ANDROID, true);
		if (Globals.playerStats.lifetimeGems >= 5) PlayGameServices.unlockAchievement(GS_ACHIEVEMENT_NOVICE_MINER_ANDROID, true);
		if (Globals.playerStats.lifetimeGems >= 75) PlayGameServices.unlockAchievement(GS_ACHIEVEMENT_SENIOR_MINER_ANDROID, true);
		if (Globals.playerStats.lifetimeGems >= 1250) PlayGameServices.unlockAchievement(GS_ACHIEVEMENT_TREASURE_HUNTER_ANDROID, true);
		if (Globals.playerStats.lifetimeResurrected >= 3) PlayGameServices.unlockAchievement(GS_ACHIEVEMENT_RESURRECTOR_ANDROID, true);
		if (Globals.playerStats.lifetimeResurrected >= 40) PlayGameServices.unlockAchievement(GS_ACHIEVEMENT_LIFE_SAVER_ANDROID, true);
		if (Globals.playerStats.lifetimeResurrected >= 750) PlayGameServices.unlockAchievement(GS_ACHIEVEMENT_ANGEL_WINGS_ANDROID, true);
		if (Globals.playerStats.lifetimeKilledBossCount >= 3) PlayGameServices.unlockAchievement(GS_ACHIEVEMENT_BOSS_KILLER_ANDROID, true);
		if (Globals.playerStats.lifetimeKilledBossCount >= 100) PlayGameServices.unlockAchievement(GS_ACHIEVEMENT_BOSS_HUNTER_ANDROID, true);
		if (Globals.playerStats.lifetimeKilledBossCount >= 1000) PlayGameServices.unlockAchievement(GS_ACHIEVEMENT_KILLING_MACHINE_ANDROID, true);
	}

	// Show Achievements UI
	public static void ShowAchievements() 
	{
		// Unlike PostScore and PostAchievement, this has no sign-in check; callers decide whether
		// to test IsGameServiceAvailable first.
		PlayGameServices.showAchievements();
	}

	// Show Leaderboards UI
	public static void ShowLeaderboards() 
	{
		// This opens the same leaderboard ID that PostScore submits to, at the all-time scope.
		PlayGameServices.showLeaderboard(GS_LEADERBOARD_ID_ANDROID, GPGLeaderboardTimeScope.AllTime);
	}
}
