using System;

/// <summary>
/// The five-day streak: currentDay 1–5; while isActive, timeForNextMission is the deadline (none on
/// day 1), otherwise the moment the next day opens.
/// </summary>
public class DailyMission
{
	public int currentDay = 1;
	public bool isActive = true;
	public DateTime timeForNextMission = DateTime.Now;
}
