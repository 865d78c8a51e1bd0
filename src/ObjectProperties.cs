using UnityEngine;

/// <summary>
/// What an obstacle is, what a hit on it costs the plane and how much of a terrain piece's
/// difficulty budget it takes.
/// </summary>
public class ObjectProperties : MonoBehaviour
{
	public HandicapType handicapType = HandicapType.None;
	public float damageOnCollision;
	public float difficultyLevel = 1f;
}
