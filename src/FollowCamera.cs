using UnityEngine;

/// <summary>
/// Keeps the main camera behind and above the plane, pulled by the camera magnets and shaken for a
/// moment after a hit. A currentFollowDistance of -1 puts the camera straight back behind the plane.
/// </summary>
public class FollowCamera : MonoBehaviour
{
	public float currentFollowDistance = -1f;

	private float followDistance = 30f;
	private float followHeight = 8f;
	private float magnetCoeff = 0.1f;
	private Vector3 magnetDirection;
	private float shakeTimeLeft;
	private Vector3 followPosition;

	private Transform camTrans;
	private PlaneMover planeMover;

	private void Start()
	{
		camTrans = Camera.main.transform;
		planeMover = GetComponent<PlaneMover>();
	}

	public void ShakeCamera()
	{
		shakeTimeLeft = 0.3f;
	}

	public void SetMagnetDirection(Vector3 direction)
	{
		magnetDirection = direction;
	}

	private void LateUpdate()
	{
		Vector3 lookDirection = planeMover.lookDirection.normalized;
		bool reset = currentFollowDistance < 0f;
		if(reset)
			currentFollowDistance = followDistance;

		Vector3 target = transform.position - lookDirection * currentFollowDistance + Vector3.up * followHeight + magnetDirection * magnetCoeff;
		followPosition = reset ? target : Vector3.Lerp(followPosition, target, 5f * Time.deltaTime);
		camTrans.position = followPosition;

		if(shakeTimeLeft > 0f)
		{
			shakeTimeLeft -= Time.deltaTime;
			camTrans.position += new Vector3(Random.Range(-1f, 1f), Random.Range(-1f, 1f), Random.Range(-1f, 1f));
		}

		camTrans.rotation = Quaternion.LookRotation(transform.position + lookDirection * followDistance - camTrans.position);
	}
}
