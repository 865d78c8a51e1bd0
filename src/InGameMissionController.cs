using UnityEngine;

/// <summary>
/// The run's hooks into the missions: each adds to the active missions of its kind.
/// </summary>
public class InGameMissionController : MonoBehaviour
{
	private MissionManager missionManager;

	void Awake()
	{
		missionManager = GameObject.Find("Main Manager").GetComponent<MissionManager>();
	}

	public void HandleCoinsSpent(int coins)
	{
		missionManager.AddProgress(MissionManager.COINS_SPENT, coins);
	}

	public void HandleResurrectionUse()
	{
		missionManager.AddProgress(MissionManager.RESURRECTION, 1);
	}

	public void HandleRepair()
	{
		missionManager.AddProgress(MissionManager.REPAIR, 1);
	}

	public void HandleBossKill()
	{
		missionManager.AddProgress(MissionManager.BOSS_KILL, 1);
		missionManager.CompleteDailyMission();
	}

	public void HandleBeatOwnScore()
	{
		missionManager.AddProgress(MissionManager.BEAT_OWN_SCORE, 1);
	}

	/// <summary>
	/// Counts the boosts bought in the start window.
	/// </summary>
	public void CheckStartPowerUps()
	{
		int count = 0;
		if (Globals.gameStats.startedWithNoPowerDown) count++;
		if (Globals.gameStats.startedWithHeadStart) count++;
		if (Globals.gameStats.startedWithDoubleCoins) count++;
		if (Globals.gameStats.startedWithScoreBooster) count++;

		missionManager.AddProgress(MissionManager.START_POWER_UPS, count);
	}
}
