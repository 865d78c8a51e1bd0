/// <summary>
/// Four game states; Playing, value 0, is the default.
/// </summary>
public enum GameState
{
	Playing,
	Paused,
	Countdown,
	Over,
}
