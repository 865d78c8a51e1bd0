using UnityEngine;

/// <summary>
/// A pooled prefab and how many instances of it the pool creates.
/// </summary>
[System.Serializable]
public class ObjectCountPair
{
	public GameObject ObjectPrefab;
	public int ObjectCount;
}
