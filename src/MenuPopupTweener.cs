using UnityEngine;

/// <summary>
/// Moves its object between its scene position (in) and a place off screen (out), in real time,
/// starting MenuGlobals.menuButtonGlobalDelay seconds after the call. Sideways moves go out along
/// x on the side the object sits; the others go out above.
/// </summary>
public class MenuPopupTweener : MonoBehaviour {
	public bool isIn;
	
	private Vector3 inPos;
	private Vector3 fromPos;
	private Vector3 toPos;
	private float delay;
	private float duration;
	private float elapsed = -1f;
	private float lastRealTime;
	
	void Awake() {
		inPos = transform.localPosition;
	}
	
	public void MoveIn() {
		MoveIn(false);
	}
	
	public void MoveIn(bool sideways) {
		isIn = true;
		Begin(OutPosition(sideways), inPos, MenuGlobals.menuButtonMoveInTime);
	}
	
	public void MoveOut() {
		MoveOut(false);
	}
	
	public void MoveOut(bool sideways) {
		isIn = false;
		Begin(transform.localPosition, OutPosition(sideways), MenuGlobals.menuButtonMoveOutTime);
	}
	
	private Vector3 OutPosition(bool sideways) {
		if (sideways)
			return inPos + new Vector3((inPos.x < 0f ? -2f : 2f) * Screen.width, 0f, 0f);
		return inPos + new Vector3(0f, 2f * Screen.height, 0f);
	}
	
	private void Begin(Vector3 from, Vector3 to, float time) {
		fromPos = from;
		toPos = to;
		duration = time;
		delay = MenuGlobals.menuButtonGlobalDelay;
		elapsed = 0f;
		lastRealTime = Time.realtimeSinceStartup;
		transform.localPosition = from;
	}
	
	void Update() {
		if (elapsed < 0f)
			return;
		
		elapsed += Time.realtimeSinceStartup - lastRealTime;
		lastRealTime = Time.realtimeSinceStartup;
		
		float t = duration > 0f ? Mathf.Clamp01((elapsed - delay) / duration) : 1f;
		transform.localPosition = Vector3.Lerp(fromPos, toPos, t);
		if (t >= 1f)
			elapsed = -1f;
	}
}
