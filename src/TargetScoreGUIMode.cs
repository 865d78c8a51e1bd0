/// <summary>
/// Four values, 0 to 3, in the order OutScreen, MovingIn, InScreen, MovingOut.
/// </summary>
public enum TargetScoreGUIMode
{
	OutScreen,
	MovingIn,
	InScreen,
	MovingOut,
}
