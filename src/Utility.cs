/*
 * Static helpers for scene loading, pausing, distance checks and the game's price, reward and
 * difficulty formulas. LoadScene stores the target scene and hint flag in Globals and loads
 * loadingScene instead of the target. The tables are indexed by the save-me count or by
 * Globals.gameStats.selectedDifficulty, and an index past a table's end throws.
 */
using UnityEngine;

public class Utility : MonoBehaviour {
	/// <summary>
	/// Nine prices, so counts 0 to 8 are valid and 9 or more throws IndexOutOfRangeException.
	/// </summary>
	static int[] saveMePrices = { 1, 2, 4, 8, 12, 18, 30, 45, 60 };
	/// <summary>
	/// Each difficulty table has four entries, so selectedDifficulty must be 0 to 3.
	/// </summary>
	static float[] damagesByDifficulty = { 0.8f, 1.2f, 1.6f, 2.2f };
	static float[] scoresByDifficulty = { 0.6f, 1.6f, 3.2f, 5.5f };
	static int[] startDifficultyByDifficulty = { 0, 12, 24, 36 };
	
	public static void LoadScene(string scene, bool showHint) {
		Globals.sceneToBeLoaded = scene;
		Globals.showHintOnLoading = showHint;
		Application.LoadLevel("loadingScene");
	}
	
	public static void StartGame() {
		AudioManager manager = GameObject.Find("Audio Manager").GetComponent(typeof(AudioManager)) as AudioManager;
		manager.MenuMusicStop();
		
		LoadScene("gameScene", false);
	}
	
	public static void PauseGame() {
		Time.timeScale = 0.0000001f;
	}
	
	public static void ResumeGame() {
		Time.timeScale = 1.0f;
	}
	
	/// <summary>
	/// Squared distance avoids a square root; callers compare it with squared thresholds.
	/// </summary>
	public static float DistSquare(Vector3 v1, Vector3 v2) {
		float dX = v1[0] - v2[0];
		float dY = v1[1] - v2[1];
		float dZ = v1[2] - v2[2];
		
		return dX*dX + dY*dY + dZ*dZ;
	}
	
	/// <summary>
	/// Ignores height, comparing only the x and z axes.
	/// </summary>
	public static float DistSquareHorizontal(Vector3 v1, Vector3 v2) {
		float dX = v1[0] - v2[0];
		float dZ = v1[2] - v2[2];
		
		return dX*dX + dZ*dZ;
	}
	
	public static int CalculateUpgradeCost(int startVal, int maxVal) {
		int lin = Globals.selectedPlane.index + 4;
		
		// Integer division truncates: plane index 0 gives 4; startVal 10 and maxVal 30 give 4 − 2
		// = 2 doublings, so the cost is 2000. A step of zero or less leaves 500.
		int effectiveStep = lin - (maxVal - startVal) / 10 ;
		
		int cost = 500;
		
		for(int i=0;i<effectiveStep;i++) {
			cost = 2* cost;
		}
		
		return cost;
	}
	
	public static int CalculateRepairCost(int currentVal, int startVal) {
		// (specialgun - startupgun) * costCoef * (100 - upgrade)/300
		
		int costCoef = (Globals.selectedPlane.index + 1) * (Globals.selectedPlane.index + 2) / 2;
		
		// Example: coefficient 3, startVal 100, currentVal 70, 2 repair upgrades gives 3 × 30 × 90
		// / 300 = 27, and the cast truncates fractions.
		return (int)(costCoef * (startVal - currentVal) * (100f - Globals.playerStats.cheaperRepairUpgradeCount * 5f) / 300f);
	}
	
	public static int CalculatePlaneCost() {
		// Plane index 0 costs nothing, index 1 costs 15000, and index 2 costs 45000.
		return 7500 * (Globals.selectedPlane.index * (Globals.selectedPlane.index + 1));
	}
	
	public static int CalculateShopUpgradeCost(int startVal) {
		
		int cost = 500;
		
		// 500 × 2^startVal, so 3 gives 4000; from startVal 23 on the int wraps in an unchecked
		// context.
		for(int i=0;i<startVal;i++) {
			cost = 2* cost;
		}
		
		return cost;
	}
	
	public static int CalculateLevelAwardCoin(int lvl) {
		
		return 300 + lvl * 100;
	}
	
	public static int CalculateRankAwardCoin(int rnk) {
		
		return rnk * 500;
	}
	
	public static int CalculateRankAwardGem(int rnk) {
		// Gems equal the rank but never exceed 5.
		return Mathf.Min(5, rnk);
	}
	
	public static int CalculateExpToNextLevel(int level) {
		// Level 0 needs 1000 and level 2 needs 1000 + 5000 + 2000 = 8000.
		return 1000 + level * 2500 + level * level * 500;
	}
	
	public static int CalculateSaveMePrice(int usedSaveMeCount) {
		return saveMePrices[usedSaveMeCount];
	}
	
	public static float GetDamageCoeffByDifficulty()
	{
		return damagesByDifficulty[Globals.gameStats.selectedDifficulty];
	}
	
	public static float GetScoreCoeffByDifficulty()
	{
		return scoresByDifficulty[Globals.gameStats.selectedDifficulty];
	}
	
	public static int GetStartDifficultyByDifficulty()
	{
		return startDifficultyByDifficulty[Globals.gameStats.selectedDifficulty];
	}
}
