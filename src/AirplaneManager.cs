using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Holds the garage planes' stats, one entry per plane index (MenuGlobals.planeCount), with the
/// saved armor of each.
/// </summary>
public class AirplaneManager : MonoBehaviour
{
	public List<AirplanePrefs> airplanePrefs = new List<AirplanePrefs>
	{
		new AirplanePrefs(100, 100, 100, 40f, 60f),
		new AirplanePrefs(150, 130, 120, 55f, 70f),
		new AirplanePrefs(200, 160, 140, 70f, 80f),
	};
	
	void Awake()
	{
		for (int i = 0; i < airplanePrefs.Count; ++i)
			SaveManager.LoadPlaneStats(i);
	}
}
