/*
 * Spins the direct child named Propeller about its local z axis at 1.3 turns, or 468 degrees, per
 * second; if Start finds no such child, nothing rotates.
 */
using UnityEngine;

public class MenuAirplaneHandler : MonoBehaviour {
	
	Transform propellerTrans;
	
	void Start () {
		Transform parentTrans = transform;
		int count = parentTrans.childCount;
		
		for(int i=0;i<count;i++) {
			Transform t = parentTrans.GetChild(i);
			
			// Only the first direct child with this exact name is used; deeper descendants are not
			// searched.
			if(t.name=="Propeller") {
				this.propellerTrans = t;
				break;
			}
		}
	}
	
	// Update is called once per frame
	void Update () {
		
		if(this.propellerTrans != null) {
			this.propellerTrans.Rotate(new Vector3(0f, 0f, 1f), 1.3f * Time.deltaTime * 360f);
		}
		
	}
}
