/// <summary>
/// Three ordered boss-reward states, numbered 0 to 2.
/// </summary>
public enum BossRewardState
{
	MovingMid,
	InMid,
	MovingEnd,
}
