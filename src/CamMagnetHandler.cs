/*
 * Pulls the follow camera toward magnet points placed on terrain pieces. Each frame, for every
 * stored magnet, it takes the plane-to-magnet offset, keeps only its parts along world up and the
 * plane's horizontal right axis, and weights them by 1800 over the squared distance. It sums
 * these, caps the total length at 60 and hands the result to FollowCamera. Magnets are kept in
 * three lists used as a ring: PutCamMagnets fills the current list and clears the next one, so
 * only the magnets from the last two calls stay in effect.
 */
using UnityEngine;
using System.Collections.Generic;

public class CamMagnetHandler : MonoBehaviour
{
	private bool animatingCamera;
	
	private List<List<Vector3>> camMagnetList = new List<List<Vector3>>();
	private int currentCamMagnetListIndex = 0;
	
	private Transform planeObjTrans;
	private LandscapeManager landscapeManager;
	private FollowCamera followCamera;
	
	private float magnetForce = 1800f;
	private Vector3 upVector = new Vector3(0, 1f, 0);
	
	private void Start()
	{
		planeObjTrans = GameObject.FindGameObjectWithTag("Plane" + Globals.selectedPlane.index).transform;
		followCamera = planeObjTrans.GetComponent(typeof(FollowCamera)) as FollowCamera;
		landscapeManager = GetComponent(typeof(LandscapeManager)) as LandscapeManager;
		
		camMagnetList.Add(new List<Vector3>());
		camMagnetList.Add(new List<Vector3>());
		camMagnetList.Add(new List<Vector3>());
	}
	
	private void Update()
	{
		// Once the plane is dead, the magnet direction is no longer updated.
		if(!Globals.selectedPlane.isAlive || animatingCamera)
		{
			return;
		}
		
		Vector3 force = new Vector3(0, 0, 0);
		Vector3 planeXZPlaneForward = planeObjTrans.forward;
		planeXZPlaneForward.y = 0;
		planeXZPlaneForward = planeXZPlaneForward.normalized;
		
		// The plane's forward vector is flattened onto the XZ plane first, so this right vector
		// stays horizontal when the plane pitches.
		Vector3 planeRightVector = Vector3.Cross(upVector, planeXZPlaneForward);
		
		Vector3 planePos = planeObjTrans.position;
		
		foreach(List<Vector3> magnetList in camMagnetList)
		{
			foreach(Vector3 magnet in magnetList)
			{
				float distSq = Utility.DistSquare(planePos, magnet);
				Vector3 diffVector = magnet - planePos;
				
				Vector3 upVectorComponent = Vector3.Dot(diffVector, upVector) * upVector;
				Vector3 rightVectorComponent = Vector3.Dot(diffVector, planeRightVector) * planeRightVector;
				
				// The forward part of the offset is dropped, so magnets only pull sideways and
				// vertically. A magnet 30 units to the right contributes 30 × 1800 / 900 = 60.
				force += (upVectorComponent + rightVectorComponent) * magnetForce / distSq;
			}
		}
		
		float minVal = Mathf.Min(60f, force.magnitude);
		followCamera.SetMagnetDirection(force.normalized * minVal);
	}

	public void PutCamMagnets()
	{
		// Reads the positions of the active CamMagnets children of the latest terrain, then
		// advances the ring and clears the list it lands on.
		Transform landscapeTrans = landscapeManager.lastTerrain.transform;
		Transform camMagnetsTrans = landscapeTrans.FindChild("CamMagnets");
		if(camMagnetsTrans != null && camMagnetsTrans.gameObject.activeSelf)
		{
			for(int i = 0; i < camMagnetsTrans.childCount; i++ )
			{
				Transform t = camMagnetsTrans.GetChild(i);
				camMagnetList[currentCamMagnetListIndex].Add(t.position);
			}
		}
		
		currentCamMagnetListIndex = (currentCamMagnetListIndex + 1) % camMagnetList.Count;
		camMagnetList[currentCamMagnetListIndex].Clear();
	}
}
