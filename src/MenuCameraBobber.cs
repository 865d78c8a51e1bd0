/*
 * Bobs the camera's local y on a sine wave between 2.42 and 2.62 with a period of 2π / 1.4, about
 * 4.5 s. On screens at or below the 1.3433334 aspect threshold, Start also pulls the camera back
 * 0.7 on local z once.
 */
using UnityEngine;

public class MenuCameraBobber : MonoBehaviour {
	
	float timer = 0.0f;
	float bobbingSpeed = 1.4f;
	float bobbingAmount = 0.1f;
	float midpoint = 2.52f;
    
	void Start() {
		float aspect = (float) Screen.width / Screen.height;
		
		if(aspect <= 1.3433334f) {
			
			Vector3 localPos = transform.localPosition;
			
			transform.localPosition = new Vector3(localPos.x, localPos.y, localPos.z - 0.7f);
		}
	}
	
    void LateUpdate () {
    	// The sine is taken before the timer advances, so each frame uses the previous frame's
    	// phase.
    	float waveslice = Mathf.Sin(timer);
    	timer = timer + bobbingSpeed * Time.deltaTime;
    	
    	if (timer > Mathf.PI * 2) {
        	timer = timer - (Mathf.PI * 2);
    	}
    	
    	Vector3 localPos = transform.localPosition;
    	localPos.y = midpoint + waveslice * bobbingAmount;
	
    	transform.localPosition = localPos;
	}
}
