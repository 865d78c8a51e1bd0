/// <summary>
/// Three values, None, Double and Half; None is 0 and so is the enum's default.
/// </summary>
public enum ScoreGUIMode
{
	None,
	Double,
	Half,
}
