/*
 * Runs the garage plane carousel: plane i sits at camera x = i * planeDistance + cameraXOffset,
 * and both spotlights dim as the camera moves away from a plane. On the garage plane panel, a
 * touch drag in the left 70% of the screen, between 15% and 85% of its height, slides the camera.
 * On release, ReturnCamera steps one plane for a flick or picks the nearest plane, saves the index
 * and tweens there, and cameraReturning blocks input until OnReturnComplete clears it.
 */
using UnityEngine;

public class PlaneSelector : MonoBehaviour
{
	private float spotLightCoeff = 20.0f;
	private float dragCoeff = 0.000018f;
	private float planeChangeDistanceThreshold = 30.0f;

	private bool cameraShouldReturn;
	private bool cameraReturning;
	private bool cameraDragged;
	
	private float cameraActivateTimer;
	
	private MenuInputManager inputManager;
	private GameObject menuManager;
	private Light spotLight;
    private Light spotLight2;

	private Vector3 screenTouchStartPoint = new Vector3(0.0f, 0.0f, 0.0f);
	private Vector3 screenTouchLastPosition = new Vector3(0.0f, 0.0f, 0.0f);
	private float screenTouchElapsedTime;
	private float screenTouchDistance;

	private Vector3 camPos;
	
	private AudioManager audioManager;

	void Start ()
	{
		menuManager = GameObject.Find ("Menu Manager");
		inputManager = GameObject.Find ("Input Manager").GetComponent(typeof(MenuInputManager)) as MenuInputManager;
        
        spotLight = GameObject.Find("Spotlight").GetComponent(typeof(Light)) as Light;
        spotLight2 = GameObject.Find("Spotlight2").GetComponent(typeof(Light)) as Light;

        audioManager = GameObject.Find("Audio Manager").GetComponent(typeof(AudioManager)) as AudioManager;
        audioManager.MenuMusicPlay();
        
        camPos = Camera.main.transform.position;
        camPos.x = Globals.selectedPlane.index * MenuGlobals.planeDistance + MenuGlobals.cameraXOffset;
		Camera.main.transform.position = camPos;

        if (Screen.dpi > 0.0f)
        {
            // Scales the flick threshold with screen density: dpi 320 on a 1080-pixel-wide screen
            // gives 200 * 320 / 1080 ≈ 59 pixels, and 30 stays when dpi is reported as 0.
            planeChangeDistanceThreshold = 200.0f * Screen.dpi / Screen.width;
        }
	}
	
	void Update ()
	{
        camPos = Camera.main.transform.position;
        // Adding 2 * planeDistance keeps the dividend positive left of the first plane, since C# %
        // keeps the dividend's sign. With planeDistance 10, offset 0 and x 13, (20 + 13) % 10 = 3,
        // distance is min(3, 7) = 3 and each light gets 20 * (0.5 - 0.3) = 4, which is 10 on a
        // plane and 0 halfway between two.
        float modd = (MenuGlobals.planeDistance * 2.0f + camPos.x - MenuGlobals.cameraXOffset) % MenuGlobals.planeDistance;
		float distanceToPlane = Mathf.Min (modd, MenuGlobals.planeDistance - modd);
		spotLight.intensity = spotLightCoeff * (0.5f - distanceToPlane / MenuGlobals.planeDistance);
        spotLight2.intensity = spotLightCoeff * (0.5f - distanceToPlane / MenuGlobals.planeDistance);

		if (cameraReturning)
		{
			cameraActivateTimer = 0.0f;
			return;
		}

		if (MenuGlobals.menuState != MenuState.GarageMenu || MenuGlobals.activeGaragePanel != GaragePanel.Plane)
		{
			cameraActivateTimer = 0.0f;
			cameraDragged = false;
			if (cameraShouldReturn)
			{
                // Leaving the panel snaps back to the current plane without changing the
                // selection.
                ReturnCamera(camPos, modd, false);
			}
		}		
		else
		{		
			cameraActivateTimer += Time.deltaTime;
			// The timer restarts whenever the panel is left or a return runs, so input waits 0.1 s
			// each time.
			if (cameraActivateTimer < 0.1f)
			{
				return;
			}
			
			if (inputManager.screenTouched) 
			{			
				if (inputManager.InputPosition.x < Screen.width * 0.7f)
				{
	                if (inputManager.InputPosition.y > Screen.height * 0.15f) 
					{
	                    if (inputManager.InputPosition.y < Screen.height * 0.85f) 
						{						
							if (!cameraDragged)
							{
								screenTouchStartPoint = inputManager.InputPosition;
								cameraDragged = true;
								screenTouchElapsedTime = 0.0f;		
							}											
							screenTouchLastPosition = inputManager.InputPosition;
							
							screenTouchDistance = screenTouchLastPosition.x - screenTouchStartPoint.x;
							// On a 1000-pixel screen, a 200-pixel drag to the left gives -200 *
							// 0.000018 * 1000 = -3.6, moving the camera 3.6 units right toward the
							// next plane. The clamps below allow 2 units past either end.
							float camX = Globals.selectedPlane.index * MenuGlobals.planeDistance - screenTouchDistance * dragCoeff * Screen.width + MenuGlobals.cameraXOffset;
							camX = Mathf.Max (-2.0f + MenuGlobals.cameraXOffset, camX);
							camX = Mathf.Min ((MenuGlobals.planeCount - 1) * MenuGlobals.planeDistance + 2.0f + MenuGlobals.cameraXOffset, camX);
	                        Camera.main.transform.position = new Vector3 (camX, camPos.y, camPos.z);
							cameraShouldReturn = true;
							
							screenTouchElapsedTime += Time.deltaTime;
						}						
					}
				}
			}
			else
			{
				cameraDragged = false;
				
				if (cameraShouldReturn)
				{
                    ReturnCamera(camPos, modd, true);
				}
			}
		}
	}
	
	void ReturnCamera (Vector3 camPos, float modd, bool planeChangeAllowed)
	{
		if (planeChangeAllowed)
		{		
			// A flick is under 0.4 s of touch time and longer than the threshold. A leftward flick
			// selects the next plane and a rightward one the previous, clamped to the index range.
			if (screenTouchElapsedTime < 0.4f && Mathf.Abs(screenTouchDistance) > planeChangeDistanceThreshold) 
			{
				if (screenTouchLastPosition.x - screenTouchStartPoint.x < 0.0f)
				{
					Globals.selectedPlane.index = Mathf.Min (Globals.selectedPlane.index + 1, MenuGlobals.planeCount - 1);
				}
				else
				{
					Globals.selectedPlane.index = Mathf.Max (Globals.selectedPlane.index - 1, 0);
				}

                SaveManager.SaveSelectedPlaneIndex();
			}
			else
			{     
				// With planeDistance 10 and offset 0, x 13 gives (int)(33 / 10) - 2 = 1 and stays
				// there. x 17 also gives 1, but modd 7 > 5 rounds it up to 2.
				int planeIndex = (int)((MenuGlobals.planeDistance * 2.0f + camPos.x - MenuGlobals.cameraXOffset) / MenuGlobals.planeDistance) - 2;
				if (modd > MenuGlobals.planeDistance / 2.0f)
				{
					planeIndex = Mathf.Min (MenuGlobals.planeCount - 1, planeIndex + 1);
				}
				Globals.selectedPlane.index = planeIndex;

                SaveManager.SaveSelectedPlaneIndex();
			}
		}

		camPos = new Vector3 (Globals.selectedPlane.index * MenuGlobals.planeDistance + MenuGlobals.cameraXOffset, camPos.y, camPos.z);
		// The completion message goes to the Menu Manager object, and input stays blocked for the
		// 0.4 s tween until OnReturnComplete runs.
		iTween.MoveTo (Camera.main.gameObject, iTween.Hash ("position", camPos, "easeType", iTween.EaseType.easeOutExpo, "time", 0.4f, "looptype", iTween.LoopType.none, "oncomplete", "OnReturnComplete", "oncompletetarget", menuManager));	
		cameraReturning = true;

		screenTouchElapsedTime = 0.0f;
		screenTouchDistance = 0.0f;
	}
	
	void OnReturnComplete ()
	{
		cameraReturning = false;
		cameraShouldReturn = false;
	}
}
