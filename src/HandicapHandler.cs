/*
 * Places pooled obstacles on the newest terrain piece within a difficulty budget and recycles
 * older ones. PutHandicaps reads the grid points under HandicapPositions in
 * LandscapeManager.lastTerrain and asks HandicapPoolManager for a free object matching each grid's
 * tag. It records each placed object in one of three rotating lists. Start must run first, because
 * it creates those lists and finds both managers.
 */
using UnityEngine;
using System.Collections.Generic;

public class HandicapHandler : MonoBehaviour 
{
	private float difficultyCoeff = 1.2f;

	private int currentHandicapListIndex = 0;
	
	private List<List<GameObject>> handicapList =  new List<List<GameObject>>();
	private int nextHandicapListIndex = 1;
	
	private LandscapeManager landscapeManager;
	
	private HandicapPoolManager handicapPoolManager;
	
	// Use this for initialization

	void Start () 
	{
		handicapPoolManager = GameObject.Find("Main Manager").GetComponent(typeof(HandicapPoolManager)) as HandicapPoolManager;
		landscapeManager = GetComponent(typeof(LandscapeManager)) as LandscapeManager;
		handicapList.Add(new List<GameObject>());
		handicapList.Add(new List<GameObject>());
		handicapList.Add(new List<GameObject>());
	}
	
	// Update is called once per frame
	void Update () 
	{
	}
	
	public void PutHandicaps()
	{
		// Rotation over three lists: with current 0, this call empties list 1 and fills list 0.
		// The next call empties 2 and fills 1, and the third empties 0 and fills 2. Each batch
		// therefore stays active through two later placements.
		nextHandicapListIndex = (currentHandicapListIndex + 1) % handicapList.Count;
		ClearHandicaps();
		
		Transform currentTerrain = landscapeManager.lastTerrain.transform;
		
		// Budget example: difficulty 5 gives 6.0. Handicaps of level 2 and 3 leave 1.0, so a later
		// level 2 one is skipped. Difficulty 0 places nothing.
		float availableDifficultyLevel = Globals.gameStats.difficulty * difficultyCoeff;
		
		for(int i = 0; i < currentTerrain.childCount; ++i)
		{
			Transform child = currentTerrain.GetChild(i);
			if(child.name == "HandicapPositions")
			{
				for(int j = 0; j < child.childCount && availableDifficultyLevel > 0; ++j)
				{
					Transform grid = child.GetChild(j);
					addHandicap(grid.tag, grid, ref availableDifficultyLevel);
				}
				break;
			}
		}
		currentHandicapListIndex = nextHandicapListIndex;
	}

	private void addHandicap(string handicapType, Transform trans, ref float availableDifficultyLevel)
	{
		 GameObject availableHandicap = NextAvailableHandicap(handicapType, ref availableDifficultyLevel);
    	if(availableHandicap != null)
    	{
    		availableHandicap.transform.position = trans.position;
    		availableHandicap.transform.rotation = trans.rotation;
			availableHandicap.SetActive(true);			
			handicapList[currentHandicapListIndex].Add(availableHandicap);
    	}
	}
	
	
	
	private void ClearHandicaps()
	{
		 foreach(GameObject handicap in handicapList[nextHandicapListIndex])
		 {
		 	handicap.SetActive(false);
		 	// NextAvailableHandicap treats any object parked above 90000 as free.
		 	handicap.transform.position = new Vector3(0, 100000, 0);
    		handicap.transform.rotation = Quaternion.identity;
		 }
		 handicapList[nextHandicapListIndex].Clear();
	}
	
	private GameObject NextAvailableHandicap(string handicapType, ref float availableDifficultyLevel)
    {
    	List<GameObject> handicapList = handicapPoolManager.GetHandicapList(handicapType);
    	
    	foreach(GameObject handicap in handicapList)
    	{
    		float difficulty;
    		// Takes the first fit in pool order, which InitializePool shuffled, and passes over
    		// objects that are busy or cost too much.
    		if( handicap.transform.position.y > 90000 && 
    		   (difficulty = (handicap.GetComponent(typeof(ObjectProperties)) as ObjectProperties).difficultyLevel) <= availableDifficultyLevel)
			{
    			availableDifficultyLevel -= difficulty;
    			return handicap;
    		}
    	}
    	return null;
    }
}
