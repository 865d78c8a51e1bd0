/*
 * Holds the player's control preferences.
 */
using UnityEngine;

public class ControlSettings
{
	public ControllerMode verticalControllerMode = ControllerMode.Touch;
	public ControllerMode horizontalControllerMode = ControllerMode.Touch;
	public bool verticalInvert = false;
	public ScreenHalf joystickLocation = ScreenHalf.ScreenRight;
	public float sensitivity = 0.5f;
	
	public float calibrationOffsetX;		// default 0.0f
	public float calibrationOffsetY;		// default 0.0f
	
	public bool useMouse = false;		// default false

	public ControlSettings()
	{
	}
	
	public float GetSensitivityCoeff()
	{
		// Higher sensitivity gives a smaller coefficient: 0 gives 0.9, 0.5 gives 0.65 and 1 gives
		// 0.4.
		return 0.4f + (1.0f - sensitivity) / 2.0f;
	}
}
