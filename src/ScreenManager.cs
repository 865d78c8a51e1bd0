using UnityEngine;

/// <summary>
/// Maps screen pixels to NGUI units. The NGUI root keeps a fixed height of 720 units with its
/// origin at the screen centre; the width follows the screen's aspect.
/// </summary>
public class ScreenManager
{
	public float nguiCoeff = 1f;
	public float nguiScreenRight = 640f;
	public float screenWidthDiff = 640f;
	public float screenHeightDiff = 360f;
	
	public void InitializeScreen()
	{
		nguiCoeff = 720f / Screen.height;
		nguiScreenRight = Screen.width * nguiCoeff / 2f;
		screenWidthDiff = nguiScreenRight;
		screenHeightDiff = 360f;
	}
}
