/// <summary>
/// Sideways move direction; None, the default, means no sideways move.
/// </summary>
public enum HorizontalMoveDirection
{
	None,
	Left,
	Right,
}
