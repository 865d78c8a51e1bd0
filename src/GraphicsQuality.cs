/// <summary>
/// Three quality levels in rising order, from Low (0) to High (2).
/// </summary>
public enum GraphicsQuality
{
	Low,
	Medium,
	High,
}
