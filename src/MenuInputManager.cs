using UnityEngine;

/// <summary>
/// The menu's one-finger input: whether the screen is touched (or the mouse button held) and where.
/// </summary>
public class MenuInputManager : MonoBehaviour {
	public bool screenTouched;
	public Vector3 InputPosition;
	
	void Update() {
		screenTouched = Input.GetMouseButton(0);
		InputPosition = Input.mousePosition;
		
		if (Input.touchCount > 0) {
			Touch touch = Input.touches[0];
			screenTouched = touch.phase != TouchPhase.Ended && touch.phase != TouchPhase.Canceled;
			InputPosition = touch.position;
		}
	}
}
