/// <summary>
/// The side that took damage, left (0) or right (1).
/// </summary>
public enum DamageSide
{
	Left,
	Right,
}
