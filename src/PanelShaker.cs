using UnityEngine;

/// <summary>
/// Shakes the interface panel for a moment, in real time so it also shakes while the game is
/// paused.
/// </summary>
public class PanelShaker : MonoBehaviour
{
	private float shakeTimeLeft;
	private Vector3 restPosition;
	private float lastRealTime;

	private void Awake()
	{
		restPosition = transform.localPosition;
		lastRealTime = Time.realtimeSinceStartup;
	}

	public void Shake()
	{
		shakeTimeLeft = 0.4f;
	}

	private void Update()
	{
		float delta = Time.realtimeSinceStartup - lastRealTime;
		lastRealTime = Time.realtimeSinceStartup;
		if(shakeTimeLeft <= 0f)
			return;

		shakeTimeLeft -= delta;
		transform.localPosition = shakeTimeLeft > 0f ? restPosition + new Vector3(Random.Range(-6f, 6f), Random.Range(-6f, 6f), 0) : restPosition;
	}
}
