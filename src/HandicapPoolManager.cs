/*
 * Creates reusable obstacle, ammo and boss objects so gameplay can move and toggle them instead of
 * instantiating them during play. InitializePool builds every pool, parking each object inactive
 * at height 100000 and keeping it across scene loads. ResetPool returns all of them to that parked
 * state and zeroes the pool indexes. Handicaps are grouped by each instance's tag and fetched by
 * tag through GetHandicapList. Ammo and boss pools are public lists, each with its own cursor
 * index.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class HandicapPoolManager : MonoBehaviour, IPoolManager
{
	/// <summary>
	/// Maps a tag string to the List&lt;GameObject&gt; of pooled handicaps carrying that tag.
	/// </summary>
	private Hashtable handicaps = new Hashtable();

	public List<ObjectCountPair> handicapPrefabs = new List<ObjectCountPair>();
	
	public GameObject turretAmmoPrefab;
	public List<GameObject> turretAmmoPool = new List<GameObject>();
	public int turretAmmoPoolIndex = 0;

	public GameObject missileAmmoPrefab;
	public List<GameObject> missileAmmoPool = new List<GameObject>();
	public int missileAmmoPoolIndex = 0;
	
	public List<GameObject> bossPrefabs = new List<GameObject>();
	[HideInInspector]
	public List<GameObject> bossPool = new List<GameObject>();
	[HideInInspector]
	public int bossPoolIndex = 0;
	
	public GameObject planeAmmoPrefab;
	public List<GameObject> planeAmmoPool = new List<GameObject>();
	public int planeAmmoPoolIndex = 0;
		
	public List<GameObject> GetHandicapList(string handicapType)
	{
		// The Hashtable indexer yields null for a missing key, so an unknown tag returns null
		// rather than throwing.
		return handicaps[handicapType] as List<GameObject>;
	}
	
    public void InitializePool()
    {
    	// Each pair adds ObjectCount copies, and prefabs that share a tag end up in one list. A
    	// second call appends another set rather than replacing the first.
    	foreach(ObjectCountPair pair in handicapPrefabs)
    	{
    		for(int i = 0; i < pair.ObjectCount; ++i)
    		{
    			GameObject handicap = Instantiate(pair.ObjectPrefab, new Vector3(0, 100000, 0), Quaternion.identity) as GameObject;
    			handicap.SetActive(false);
    			DontDestroyOnLoad(handicap);
    			if(!handicaps.ContainsKey(handicap.tag))
    			{
    				handicaps.Add(handicap.tag, new List<GameObject>());
    			}
    			(handicaps[handicap.tag] as List<GameObject>).Add(handicap);
    		}
    	}
    	
    	ICollection lists = handicaps.Values;

    	// Shuffling mixes prefab kinds within a tag, so a first-fit search does not always pick
    	// the earliest listed prefab.
    	foreach(List<GameObject> list in lists)
    	{
    		ShuffleList(list);		
    	}
    	
    	//Turret Ammo
    	int turretAmmoPoolSize = 220;
    	// Pool sizes are fixed at 220 turret rounds, 24 missiles and 18 plane rounds. Bosses get
    	// one instance per prefab.
    	for(int i = 0; i < turretAmmoPoolSize; ++i)
    	{
    		GameObject ammo = Instantiate(turretAmmoPrefab, new Vector3(0, 100000, 0), Quaternion.identity) as GameObject;
    		ammo.SetActive(false);
    		DontDestroyOnLoad(ammo);
    		turretAmmoPool.Add(ammo);
    	}
    	turretAmmoPoolIndex = 0;
    	
    	//Missile Ammo
    	int missileAmmoPoolSize = 24;
    	for(int i = 0; i < missileAmmoPoolSize; ++i)
    	{
    		GameObject ammo = Instantiate(missileAmmoPrefab, new Vector3(0, 100000, 0), Quaternion.identity) as GameObject;
    		ammo.SetActive(false);
    		DontDestroyOnLoad(ammo);
    		missileAmmoPool.Add(ammo);
    	}
    	missileAmmoPoolIndex = 0;
    	
    	//Boss
    	for(int i = 0; i < bossPrefabs.Count; ++i)
    	{
    		GameObject boss = Instantiate(bossPrefabs[i], new Vector3(0, 100000, 0), Quaternion.identity) as GameObject;
    		boss.SetActive(false);
    		DontDestroyOnLoad(boss);
    		bossPool.Add(boss);
    	}
    	bossPoolIndex = 0;
    	
    	//Plane Ammo
    	int planeAmmoPoolSize = 18;
    	for(int i = 0; i < planeAmmoPoolSize; ++i)
    	{
    		GameObject ammo = Instantiate(planeAmmoPrefab, new Vector3(0, 100000, 0), Quaternion.identity) as GameObject;
    		ammo.SetActive(false);
    		DontDestroyOnLoad(ammo);
    		planeAmmoPool.Add(ammo);
    	}
    	planeAmmoPoolIndex = 0;
    }
    
    public void ResetPool()
    {
    	ICollection lists = handicaps.Values;
    	
    	foreach(List<GameObject> handicapList in lists)
    	{
    		foreach(GameObject handicap in handicapList)
    		{
    			// Only positions, rotations and active flags are restored. The lists and their
    			// shuffled order stay as built.
    			handicap.transform.position = new Vector3(0, 100000, 0);
    			handicap.transform.rotation = Quaternion.identity;
    			handicap.SetActive(false);
    		}
    	}
    	
    	foreach(GameObject ammo in turretAmmoPool)
    	{
    		ammo.transform.position = new Vector3(0, 100000, 0);
			ammo.transform.rotation = Quaternion.identity;
			ammo.SetActive(false);
    	}
    	turretAmmoPoolIndex = 0;
    	
    	//Missile Ammo
    	foreach(GameObject ammo in missileAmmoPool)
    	{
    		ammo.transform.position = new Vector3(0, 100000, 0);
			ammo.transform.rotation = Quaternion.identity;
			ammo.SetActive(false);
    	}
    	missileAmmoPoolIndex = 0;
    	
    	//Boss
    	foreach(GameObject boss in bossPool)
    	{
    		boss.transform.position = new Vector3(0, 100000, 0);
    		boss.transform.rotation = Quaternion.identity;
    		boss.SetActive(false);
    	}
    	bossPoolIndex = 0;
    	
    	//Plane Ammo
    	foreach(GameObject ammo in planeAmmoPool)
    	{
    		ammo.transform.position = new Vector3(0, 100000, 0);
			ammo.transform.rotation = Quaternion.identity;
			ammo.SetActive(false);
    	}
    	planeAmmoPoolIndex = 0;
    }
    
    /// <summary>
    /// Swaps from the end toward the front. The int overload of Random.Range excludes its maximum,
    /// so its bound is unshuffledCount + 1 and an item may keep its place. Lists with 0 or 1 items are left untouched.
    /// </summary>
    private static void ShuffleList(List<GameObject> list) 
    {
    	int unshuffledCount = list.Count;
   		while (unshuffledCount > 1) 
   		{
   			// Fisher–Yates pass: with 3 items, slot 2 swaps with a random index in 0..2, then slot
   			// 1 swaps with one in 0..1, and the loop ends.
   			unshuffledCount--;
   			int swapIndex = UnityEngine.Random.Range(0, unshuffledCount + 1);
   			
   			GameObject value = list[swapIndex];
   			list[swapIndex] = list[unshuffledCount];
   			list[unshuffledCount] = value;
   		}
	}
}
