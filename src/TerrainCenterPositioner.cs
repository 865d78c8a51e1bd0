/*
 * Walks up the parents to the nearest ancestor on the T4MObj layer and, once at Start, sets this
 * object's local z to half that ancestor's rendered depth.
 */
using UnityEngine;

public class TerrainCenterPositioner : MonoBehaviour {
	
	void Start () {
		Transform parent = transform.parent;
		while(parent != null) {
			
			if(LayerMask.LayerToName(parent.gameObject.layer) == "T4MObj") {
				// if it's a terrain mesh object
				Vector3 localPosition = transform.localPosition;
				// Bounds extents are half the world-space size, so this is half the mesh depth
				// along z.
				localPosition.z = parent.gameObject.renderer.bounds.extents.z;
				transform.localPosition = localPosition;
				
				break;
			}
			
			parent = parent.parent;
		}
	}
	
	void Update () {
	}
}
