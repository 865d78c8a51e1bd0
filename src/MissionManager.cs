using System;
using UnityEngine;

/// <summary>
/// The three active missions (the set of the player's rank, from a fixed table) and the daily
/// mission. Progress is kept per slot and saved with SaveManager.
/// </summary>
public class MissionManager : MonoBehaviour
{
	// Mission kinds, one per InGameMissionController hook; kind N is worded by the text "MissionN".
	public const int COINS_SPENT = 0, RESURRECTION = 1, REPAIR = 2, BOSS_KILL = 3, BEAT_OWN_SCORE = 4, START_POWER_UPS = 5;

	// One set of three {kind, target} per rank; past the last set the table starts over.
	private static int[,,] missionTable = {
		{ {START_POWER_UPS, 1}, {COINS_SPENT, 200}, {BEAT_OWN_SCORE, 1} },
		{ {REPAIR, 1}, {RESURRECTION, 1}, {BOSS_KILL, 1} },
		{ {START_POWER_UPS, 3}, {COINS_SPENT, 1000}, {BOSS_KILL, 2} },
		{ {BEAT_OWN_SCORE, 2}, {RESURRECTION, 2}, {REPAIR, 2} },
		{ {START_POWER_UPS, 5}, {COINS_SPENT, 3000}, {BOSS_KILL, 5} },
		{ {BEAT_OWN_SCORE, 3}, {RESURRECTION, 3}, {REPAIR, 3} }
	};

	public int[] missionProgress = new int[3];

	public DailyMission dailyMission = new DailyMission();

	void Awake()
	{
		SaveManager.LoadActiveMissions();
		SaveManager.LoadDailyMission();
	}

	/// <summary>
	/// Opens the next day when its time comes; a missed deadline after day 1 goes back to day 1.
	/// </summary>
	void Update()
	{
		if (DateTime.Now < dailyMission.timeForNextMission || (dailyMission.isActive && dailyMission.currentDay == 1))
			return;

		if (dailyMission.isActive)
		{
			dailyMission.currentDay = 1;
		}
		else
		{
			dailyMission.currentDay = dailyMission.currentDay % 5 + 1;
			dailyMission.isActive = true;
			dailyMission.timeForNextMission = dailyMission.timeForNextMission.AddDays(1);
		}
		SaveManager.SaveDailyMission();
	}

	public void CompleteDailyMission()
	{
		if (!dailyMission.isActive)
			return;

		dailyMission.isActive = false;
		dailyMission.timeForNextMission = DateTime.Today.AddDays(1);
		SaveManager.SaveDailyMission();
	}

	private int CurrentSet()
	{
		return Mathf.Max(0, Globals.playerStats.rank - 1) % missionTable.GetLength(0);
	}

	public int GetKind(int slot)
	{
		return missionTable[CurrentSet(), slot, 0];
	}

	public int GetTarget(int slot)
	{
		return missionTable[CurrentSet(), slot, 1];
	}

	public bool IsCompleted(int slot)
	{
		return missionProgress[slot] >= GetTarget(slot);
	}

	public void AddProgress(int kind, int amount)
	{
		for (int i = 0; i < 3; i++)
		{
			if (GetKind(i) == kind && !IsCompleted(i))
				missionProgress[i] = Mathf.Min(GetTarget(i), missionProgress[i] + amount);
		}
	}

	/// <summary>
	/// When all three are done: the next rank, its set with no progress. Returns whether it did.
	/// </summary>
	public bool CompleteSet()
	{
		if (!IsCompleted(0) || !IsCompleted(1) || !IsCompleted(2))
			return false;

		Globals.playerStats.rank++;
		Globals.playerStats.scoreMultiplier++;
		missionProgress = new int[3];
		return true;
	}
}
