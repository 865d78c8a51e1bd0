/*
 * Turns gamepad, mouse, accelerometer or on-screen joystick input into public horizontalTilt and
 * verticalTilt values in -1..1, plus fire and joystick-touch flags. Each Update first collects raw
 * touch or mouse axes. It then picks one source per axis, in order: gamepad, mouse, accelerometer,
 * then on-screen joystick. screenJoystickLimitedPoint holds the clamped knob position. Screen size
 * is read once in Awake.
 */
using UnityEngine;

public class InGameInputManager : MonoBehaviour
{
	public float horizontalTilt = 0.0f;
	public float verticalTilt = 0.0f;
	
	public bool screenJoystickTouched = false;
	public bool screenFireTouched = false;
	public Vector3 screenJoystickStartPoint = new Vector3(0, 0, 0);
	public Vector3 screenJoystickLimitedPoint = new Vector3(0, 0, 0);
	
	private float verticalAxis = 0.0f;
	private float horizontalAxis = 0.0f;
	private float joystickSize = 0.2f;
	
	private float screenWidth;
	private float screenHeight;
	private float xDiff;
	private float yDiff;
	
	private float returnDamping = 7;
	
	private void Awake()
	{
		screenWidth = Screen.width;
		screenHeight = Screen.height;
		
		if(Screen.dpi > 0)
			joystickSize = 0.6f * Screen.dpi / Screen.height;
	}
	
	// Update is called once per frame
	private void Update () 
	{
		// Higher maneuverability recentres a released joystick faster: maneuverability 80 gives
		// damping 7.
		returnDamping = 3 + Globals.selectedPlane.maneuverability/20f;
		
		float mouseHorizontalAxis = 0.0f;
		float mouseVerticalAxis = 0.0f;
		if(Globals.controlSettings.useMouse)
		{
			float mousePosX = Mathf.Clamp(Input.mousePosition.x, 0, screenWidth);
			float mousePosY = Mathf.Clamp(Input.mousePosition.y, 0, screenHeight);
			// Maps the cursor to -1..1: a cursor at a quarter of the width gives -0.5.
			mouseHorizontalAxis = 2 * (mousePosX / screenWidth) - 1;
			mouseVerticalAxis = 2 * (mousePosY / screenHeight) - 1;			
			screenFireTouched = Input.GetMouseButton(0);
		}
		else
		{
			bool screenJoystickTouchedOnThisFrame = false;
			bool screenFireTouchedOnThisFrame = false;
			
			if(Input.touchCount > 0)
			{
				foreach(Touch touch in Input.touches)
		    	{
	    			switch(touch.phase)
	    			{
	    				case TouchPhase.Began:
			    			if(IsPositionInJoystickSide(touch.position))
			    			{
			    				// Only a touch that starts while the joystick is untouched sets
			    				// the start point. Later touches on that half do not move it.
			    				if(!screenJoystickTouched)
			    				{
			    					screenJoystickTouched = true;
			    					screenJoystickTouchedOnThisFrame = true;
			    					screenJoystickStartPoint = touch.position;
			    				}
	    					}
			    			else
			    			{
			    				screenFireTouchedOnThisFrame = true;
		    					screenFireTouched = true;
		    				}
		    			break;
	    				
		    			case TouchPhase.Moved:
			    			if(IsPositionInJoystickSide(touch.position))
			    			{
			    				xDiff = touch.position.x - screenJoystickStartPoint.x;
			    				yDiff = touch.position.y - screenJoystickStartPoint.y;				
			    				
			    				verticalAxis = yDiff / screenHeight;
			    				// Both offsets are divided by screen height, so equal finger
			    				// travel gives equal values on each axis.
			    				horizontalAxis = xDiff / screenHeight;
			    				
			    				screenJoystickTouched = true;
			    				screenJoystickTouchedOnThisFrame = true;
			    			}
			    			else
			    			{
			    				screenFireTouchedOnThisFrame = true;
		    					screenFireTouched = true;
		    				}
			    			break;
			    			
						case TouchPhase.Stationary:
							if(IsPositionInJoystickSide(touch.position))
			    			{
			    				screenJoystickTouched = true;
			    				screenJoystickTouchedOnThisFrame = true;
			    			}
			    			else
			    			{
			    				screenFireTouchedOnThisFrame = true;
		    					screenFireTouched = true;
		    				}
							break;
	    			}
		    	}
	    	}
	    	
	    	// Ended and Canceled touches are not handled, so lifting the finger leaves this flag
	    	// false. The axes then ease toward 0: at 60 fps with damping 7, each frame keeps about
	    	// 88% of the value.
	    	if(!screenJoystickTouchedOnThisFrame)
			{
				screenJoystickTouched = false;
				verticalAxis = Mathf.Lerp(verticalAxis, 0, Time.deltaTime * returnDamping);
				horizontalAxis = Mathf.Lerp(horizontalAxis, 0, Time.deltaTime * returnDamping);
			}
			if(!screenFireTouchedOnThisFrame)
			{
				screenFireTouched = false;
			}
		}
		
		if(MainManager.isJoystickConnected)
		{
			// A connected gamepad overrides touch and mouse fire and clears the on-screen joystick
			// flag.
			screenFireTouched = Input.GetButton("Fire1");
			screenJoystickTouched = false;
			
		}
		
		float accelerometerSensitivityCoeff = Globals.controlSettings.GetSensitivityCoeff();		
		float sensitivityMultiplier = 1 / accelerometerSensitivityCoeff;
		float verticalToHorizontalRatio = 1 / joystickSize;
		
		
		screenJoystickLimitedPoint = screenJoystickStartPoint;
		screenJoystickLimitedPoint.z = -1;
		
		if(MainManager.isJoystickConnected)
		{
			horizontalTilt = Mathf.Clamp(Input.GetAxis("Horizontal") * 0.75f, -1f, 1f);
		}
		else if(Globals.controlSettings.useMouse)
		{
			horizontalTilt = mouseHorizontalAxis;
		}
		else if(Globals.controlSettings.horizontalControllerMode == ControllerMode.Accelerometer)
		{
			// Tilt beyond the calibration offset is tripled, clamped to the sensitivity
			// coefficient, then divided by it. With coefficient 0.5, a tilt of 0.1 gives 0.3 and
			// then 0.6.
			horizontalTilt = Mathf.Clamp((Input.acceleration.x - Globals.controlSettings.calibrationOffsetX) * 3, -accelerometerSensitivityCoeff, accelerometerSensitivityCoeff) * sensitivityMultiplier;
		}
		else
		{
			// An offset at or beyond joystickSize gives full tilt of ±1. The knob point moves by
			// the same capped offset, converted back to pixels.
			float cappedHorizontalAxis = Mathf.Clamp(horizontalAxis, -joystickSize, joystickSize);
			horizontalTilt = verticalToHorizontalRatio * cappedHorizontalAxis;
			screenJoystickLimitedPoint.x = screenJoystickStartPoint.x + cappedHorizontalAxis * screenHeight;
		}
		if(MainManager.isJoystickConnected)
		{
			verticalTilt = Mathf.Clamp(Input.GetAxis("Vertical") * 0.75f, -1f, 1f);
		}
		else if(Globals.controlSettings.useMouse)
		{
			verticalTilt = mouseVerticalAxis;
			
		}
		else if(Globals.controlSettings.verticalControllerMode == ControllerMode.Accelerometer)
		{
			verticalTilt = Mathf.Clamp((Input.acceleration.y - Globals.controlSettings.calibrationOffsetY) * 3, -accelerometerSensitivityCoeff, accelerometerSensitivityCoeff) * sensitivityMultiplier;
		}
		else
		{
			float cappedVerticalAxis = Mathf.Clamp(verticalAxis, -joystickSize, joystickSize);
			verticalTilt = verticalToHorizontalRatio * cappedVerticalAxis;
			screenJoystickLimitedPoint.y = screenJoystickStartPoint.y + cappedVerticalAxis * screenHeight;
		}
		
		// Inversion comes after every source is chosen, so it also flips gamepad and mouse input.
		if(Globals.controlSettings.verticalInvert)
		{
			verticalTilt = -verticalTilt;
		}
	}

	private bool IsPositionInJoystickSide(Vector2 pos)
	{
		// A touch exactly on the middle line counts as the right half.
		if(pos.x >= screenWidth / 2)
		{
			return Globals.controlSettings.joystickLocation == ScreenHalf.ScreenRight;
		}
		else
		{
			return Globals.controlSettings.joystickLocation == ScreenHalf.ScreenLeft;
		}		
	}
}
