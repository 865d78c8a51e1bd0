using UnityEngine;

/// <summary>
/// Plays the hit explosion on the plane's left or right side.
/// </summary>
public class Effects : MonoBehaviour
{
	private ParticleSystem explosionLeft;
	private ParticleSystem explosionRight;

	private void Start()
	{
		explosionLeft = transform.FindChild("ExplosionLeft").GetComponent<ParticleSystem>();
		explosionRight = transform.FindChild("ExplosionRight").GetComponent<ParticleSystem>();
	}

	public void ExplodeLeft()
	{
		explosionLeft.Play();
	}

	public void ExplodeRight()
	{
		explosionRight.Play();
	}
}
