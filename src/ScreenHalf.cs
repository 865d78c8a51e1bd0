/// <summary>
/// Two values, ScreenLeft (0) and ScreenRight (1), and no other members.
/// </summary>
public enum ScreenHalf
{
	ScreenLeft,
	ScreenRight,
}
