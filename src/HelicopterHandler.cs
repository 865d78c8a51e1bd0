/*
 * Spins a helicopter's propeller and plays its sound once as the player's plane approaches. The
 * plane is found by the tag Plane plus the selected index and cached once found. Until it exists,
 * Update does nothing.
 */
using UnityEngine;

public class HelicopterHandler : MonoBehaviour
{
	private bool initialized = false;
	
	private Transform propellerTrans;
	private Transform planeObjTrans;
	private Transform heliTrans;
	private PlaneMover planeMover;
	private AudioManager audioManager;
	
	private bool audioPlayed;
	
	private float propellerRotateSpeed = 600;
	private Vector3 propellerRotateAxis = new Vector3(0, 1, 0);

	private void Awake()
	{
		heliTrans = transform;
	}
	
	private void Start ()
	{
		propellerTrans = heliTrans.FindChild("Propeller");
	}
	
	private void Update()
	{
		if(!IsPlaneAvailable())
		{
			return;
		}
		
		if(!initialized)
			Initialize();
			
		propellerTrans.Rotate(propellerRotateAxis, propellerRotateSpeed * Time.deltaTime);
		
		
		// Distance divided by speed is the seconds until arrival: 80 units at speed 100 gives 0.8,
		// which is under 0.9, so the sound plays. A speed of 0 gives infinity or NaN, so no sound.
		if(!audioPlayed && Vector3.Distance(planeObjTrans.position, heliTrans.position) / planeMover.speed < 0.9f && audioManager != null)
		{
			audioManager.HelicopterPlay();
			audioPlayed = true;
		}
	}
	
	private void OnDisable()
	{
		// Clearing this makes the first Update after re-enabling reset audioPlayed, so a reused
		// helicopter plays its sound again.
		initialized = false;
	}
	
	private void Initialize()
	{
		initialized = true;
		
		audioPlayed = false;
		
		if(null == audioManager)
		{
			audioManager = GameObject.Find("Audio Manager").GetComponent(typeof(AudioManager)) as AudioManager;
		}
	}
	
	private bool IsPlaneAvailable()
	{
		if(planeObjTrans == null)
		{
			GameObject planeObj = GameObject.FindGameObjectWithTag("Plane" + Globals.selectedPlane.index);
		 		
			if(planeObj == null)
			{			
				return false;
			}
			
			planeMover = planeObj.GetComponent(typeof(PlaneMover)) as PlaneMover;
		 	planeObjTrans = planeObj.transform;
			return true;
		}
		return true;
	}
		
}
