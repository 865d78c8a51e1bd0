/*
 * Builds and recycles pools of terrain pieces for straight, left-turn and right-turn segments.
 * InitializePool creates one piece per prefab in each prefab list, at the origin turned 90 degrees
 * about y. It moves each piece's Items children and stores the pieces inactive and kept across
 * scene loads. ResetPool returns every pooled piece to that same pose and deactivates it, ready
 * for reuse.
 */
using UnityEngine;
using System.Collections.Generic;

public class TerrainPoolManager : MonoBehaviour, IPoolManager {
    
	public List<GameObject> goStraightTerrainsPrefabList = new List<GameObject>();
	public List<GameObject> goStraightTerrains = new List<GameObject>();
	
	public List<GameObject> turnLeftTerrainsPrefabList = new List<GameObject>();
	public List<GameObject> turnLeftTerrains = new List<GameObject>();
	
	public List<GameObject> turnRightTerrainsPrefabList = new List<GameObject>();
	public List<GameObject> turnRightTerrains = new List<GameObject>();
	
	/// <summary>
	/// Each call appends new instances, so calling it twice doubles every pool.
	/// </summary>
	public void InitializePool() {
		this.InitTerrains(goStraightTerrainsPrefabList, goStraightTerrains);
		this.InitTerrains(turnLeftTerrainsPrefabList, turnLeftTerrains);
		this.InitTerrains(turnRightTerrainsPrefabList, turnRightTerrains);
	}
	
	void InitTerrains(List<GameObject> prefabList, List<GameObject> terrainList) {
		foreach(GameObject prefab in prefabList) {
			
			GameObject go = Instantiate(prefab, new Vector3(0, 0, 0), Quaternion.Euler(0,90,0)) as GameObject;
			Transform goTransform = go.transform;
			
			Transform itemsTransform = goTransform.FindChild("Items");
			if(itemsTransform != null) {
				for(int j = 0; j < itemsTransform.childCount; j++) {
					Transform itemTransform = itemsTransform.GetChild(j);
					// Each item keeps its x but gets height 10 and z equal to half the piece's
					// depth; the bounds are read while the piece is still active at its spawn
					// rotation.
					itemTransform.localPosition = new Vector3(itemTransform.localPosition.x, 10f, go.renderer.bounds.extents.z);
				}
			}
			
			go.SetActive(false);
			// Keeps the pooled pieces alive when a new scene loads, so the pool is built once and
			// reused.
			DontDestroyOnLoad(go);
			terrainList.Add(go);
		}
	}
	
	public void ResetPool() {
		this.ResetTerrains(goStraightTerrains);
		this.ResetTerrains(turnLeftTerrains);
		this.ResetTerrains(turnRightTerrains);
	}
	
	void ResetTerrains(List<GameObject> terrainList) {
		foreach(GameObject terrain in terrainList) {
			
			terrain.transform.position = new Vector3(0, 0, 0);
			terrain.transform.rotation = Quaternion.Euler(0,90,0);
			terrain.SetActive(false);
		}
	}
}
