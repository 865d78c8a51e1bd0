/*
 * Start resets both pools and finds the selected plane. The first Update lays a piece under the
 * plane at ground height, makes it current and lays a second piece at its far end. After that,
 * whenever the plane passes the start of the piece ahead, the current piece is deactivated, the
 * piece ahead becomes current and a new one is laid beyond it, so two pieces are active at a time.
 * Every laid piece gets obstacles and magnets and raises the difficulty by one.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Lays straight terrain pieces end to end ahead of the plane. Each new piece gets its obstacles,
/// its camera magnets and one more difficulty; the piece the plane leaves goes back to the pool,
/// and every few pieces boss mode starts.
/// </summary>
public class LandscapeManager : MonoBehaviour
{
	public GameObject lastTerrain;
	public Vector3 currentTerrainEnterPosition;
	public Vector3 currentTerrainEnterDirection;

	/// <summary>
	/// Every sixth piece laid turns boss mode on, counting the two laid on the first frame.
	/// </summary>
	private int bossTerrainInterval = 6;
	private int laidTerrainCount;
	private GameObject currentTerrain;

	private TerrainPoolManager terrainPoolManager;
	private HandicapHandler handicapHandler;
	private CamMagnetHandler camMagnetHandler;
	private Transform planeObjTrans;

	private void Start()
	{
		GameObject mainManager = GameObject.Find("Main Manager");
		terrainPoolManager = mainManager.GetComponent<TerrainPoolManager>();
		terrainPoolManager.ResetPool();
		mainManager.GetComponent<HandicapPoolManager>().ResetPool();
		handicapHandler = GetComponent<HandicapHandler>();
		camMagnetHandler = GetComponent<CamMagnetHandler>();
		planeObjTrans = GameObject.FindGameObjectWithTag("Plane" + Globals.selectedPlane.index).transform;
	}

	private void Update()
	{
		// True only on the first frame, before any piece has been laid.
		if(currentTerrain == null)
		{
			Vector3 pos = planeObjTrans.position;
			pos.y = 0f;
			LayTerrain(pos);
			currentTerrain = lastTerrain;
			currentTerrainEnterPosition = pos;
			currentTerrainEnterDirection = currentTerrain.transform.forward;
			LayTerrain(NextTerrainPosition());
		}

		Transform aheadTrans = lastTerrain.transform;
		// A dot product of 0 or more means the plane is at or past the ahead piece's position
		// along its forward direction. That position is the piece's entry, since the piece was
		// laid at the previous piece's far end.
		if(Vector3.Dot(planeObjTrans.position - aheadTrans.position, aheadTrans.forward) >= 0f)
		{
			// Deactivating the piece returns it to the pool, because LayTerrain picks only
			// inactive pieces.
			currentTerrain.SetActive(false);
			currentTerrain = lastTerrain;
			currentTerrainEnterPosition = aheadTrans.position;
			currentTerrainEnterDirection = aheadTrans.forward;
			LayTerrain(NextTerrainPosition());
		}
	}

	private Vector3 NextTerrainPosition()
	{
		Transform trans = lastTerrain.transform;
		// With extents.z of 150, the next piece starts 2 × 150 = 300 along forward, one piece
		// length on.
		return trans.position + trans.forward * 2f * lastTerrain.renderer.bounds.extents.z;
	}

	private void LayTerrain(Vector3 pos)
	{
		// Only inactive pieces are candidates. If none is free, Random.Range(0, 0) gives 0 and
		// indexing the empty list throws.
		List<GameObject> freeTerrains = terrainPoolManager.goStraightTerrains.FindAll(t => !t.activeSelf);
		// Random.Range with int arguments excludes the maximum, so every free piece can be chosen.
		lastTerrain = freeTerrains[Random.Range(0, freeTerrains.Count)];
		lastTerrain.transform.position = pos;
		lastTerrain.SetActive(true);

		// lastTerrain is already placed and active before the handlers fill it.
		handicapHandler.PutHandicaps();
		camMagnetHandler.PutCamMagnets();
		Globals.gameStats.difficulty++;

		laidTerrainCount++;
		// For example, counts 6, 12 and 18 start boss mode. The first frame lays two pieces, so
		// the sixth is laid after four passages.
		if(laidTerrainCount % bossTerrainInterval == 0)
			Globals.gameStats.isInBossMode = true;
	}
}
