/// <summary>
/// Holds the counters and flags for one run: time, distance, score, pickups, boosts chosen at
/// start, boss state and kills, and distances split by altitude. The constructor and Reset zero all
/// of them except selectedDifficulty, and Globals.ResetGame calls Reset on the shared instance.
/// </summary>
public class GameStats
{
	/// <summary>
	/// Reset never touches this field, so a chosen difficulty lasts across runs while difficulty
	/// restarts at 0.
	/// </summary>
	public int selectedDifficulty;

	public int difficulty;
	
	public float elapsedTime;
	
	public float flyDistance;
	
	public float score;
	
	public int usedSaveMeCount;
	
	public bool isNewlyReseted;
	
	public int pickedFuel;
	public int pickedCoin;
	public int pickedGem;
	public int pickedPowerUp;
	
	public bool startedWithNoPowerDown;
	public bool startedWithHeadStart;
	public bool startedWithDoubleCoins;
	public bool startedWithScoreBooster;
	
	public bool isInBossMode;
	public int killedBossCount;
	
	public float highAltitudeFlyDistance;
	public float lowAltitudeFlyDistance;
	
	public int pickedCoinWithCoinMagnet;
	
	public int rocksHitWhileInvulnerable;
	
	public float drunkFlyDistance;
	
	public GameStats()
    {
        Reset();
    }

    public void Reset()
    {
		difficulty = 0;
		elapsedTime = 0;
		flyDistance = 0;
		score = 0;
		usedSaveMeCount = 0;
		isNewlyReseted = false;
		pickedFuel = 0;
		pickedCoin = 0;
		pickedGem = 0;
		pickedPowerUp = 0;
		startedWithNoPowerDown = false;
		startedWithHeadStart = false;
		startedWithDoubleCoins = false;
		startedWithScoreBooster = false;
		isInBossMode = false;
		killedBossCount = 0;
		highAltitudeFlyDistance = 0;
		lowAltitudeFlyDistance = 0;
		pickedCoinWithCoinMagnet = 0;
		rocksHitWhileInvulnerable = 0;
		drunkFlyDistance = 0;
    }
}
