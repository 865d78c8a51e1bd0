/*
 * Watches the global boss-mode flag and, on each change, starts or ends a boss encounter: it shows
 * the boss panel and a warning label, swaps the music and takes the next boss from the shared
 * pool, and after a kill it counts the kill and animates a reward panel that credits gems. While
 * boss mode is on, holding the fire control launches pairs of pooled shots from the plane's two
 * ammo points at a fixed interval. Every frame, each active shot is moved forward and parked once
 * it is far from the plane. Awake finds and hides the UI objects by name, and Start finds the
 * managers and the plane, so those objects must exist by then. Update compares the flag with the
 * value stored at the end of the previous frame, so each transition triggers once.
 */
using UnityEngine;

public class BossManager : MonoBehaviour
{
	public GameObject muzzleEffectPrefab;
	private ParticleSystem muzzleEffect1;
	private ParticleSystem muzzleEffect2;

	private bool oldIsInBossMode;
	private float bossModeElapsedTime;

	private GameObject activeBoss;
	private bool destroyBoss;
	private float destroyBossTimer;

	private Transform planeObjTrans;
	private Transform ammo1Trans;
	private Transform ammo2Trans;

	/// <summary>
	/// Minimum seconds between volleys. The elapsed time resets to 0 after each volley, so a held
	/// fire touch gives at most five volleys, or ten shots, per second.
	/// </summary>
	private float planeAmmoLaunchInterval = 0.2f;
	private float planeAmmoLaunchElapsedTime;

	private GameObject panelBoss;
	private UISlider progBossHealth;
	private UILabel lblBoss;
	/// <summary>
	/// Phase in radians for the pulsing lblBoss alpha, wrapped back into 0 to 2π.
	/// </summary>
	private float sinTimer;

	private GameObject lblBossWarningObj;
	private Transform lblBossWarningTrans;
	private UILabel lblBossWarning;
	private bool showBossWarning;

	/// <summary>
	/// The reward panel runs through MovingMid, InMid and MovingEnd; showingBossReward gates the
	/// whole animation.
	/// </summary>
	private float bossRewardInMidTimer;
	private BossRewardState bossRewardState;
	private bool showingBossReward;
	private GameObject panelBossReward;
	private Transform panelBossRewardTrans;
	private UILabel lblBossRewardValue;

	private HandicapPoolManager handicapPoolManager;
	private InGameMissionController inGameMissionController;
	private InGameInputManager inputManager;
	private PlaneMover planeMover;
	private AudioManager audioManager;

	private void Awake()
	{
		panelBoss = GameObject.Find("panelBoss");
		progBossHealth = GameObject.Find("progBossHealth").GetComponent<UISlider>();
		lblBoss = GameObject.Find("lblBoss").GetComponent<UILabel>();
		panelBossReward = GameObject.Find("panelBossReward");
		panelBossRewardTrans = panelBossReward.transform;
		lblBossRewardValue = GameObject.Find("lblBossRewardValue").GetComponent<UILabel>();
		
		bossRewardState = BossRewardState.MovingMid;
		bossRewardInMidTimer = 0f;
		
		// The boss label starts fully transparent, and only Update's pulse changes its alpha while
		// boss mode is on.
		Color tmpColor = lblBoss.color;
		tmpColor.a = 0f;
		lblBoss.color = tmpColor;
		
		progBossHealth.value = 1f;
		panelBoss.SetActive(false);
		panelBossReward.SetActive(false);
		
		lblBossWarningObj = GameObject.Find("lblBossWarning");
		lblBossWarningTrans = lblBossWarningObj.transform;
		lblBossWarning = lblBossWarningObj.GetComponent<UILabel>();
		lblBossWarningObj.SetActive(false);
		showBossWarning = false;
	}

	private void Start()
	{
		inputManager = GameObject.Find("Input Manager").GetComponent<InGameInputManager>();
		audioManager = GameObject.Find("Audio Manager").GetComponent(typeof(AudioManager)) as AudioManager;
		inGameMissionController = GameObject.Find("Game Manager").GetComponent<InGameMissionController>();
		
		planeObjTrans = GameObject.FindGameObjectWithTag("Plane" + Globals.selectedPlane.index).transform;
		
		ammo1Trans = planeObjTrans.FindChild("Ammo1");
		ammo2Trans = planeObjTrans.FindChild("Ammo2");
		
		planeMover = planeObjTrans.gameObject.GetComponent<PlaneMover>();
		
		handicapPoolManager = GameObject.Find("Main Manager").GetComponent(typeof(HandicapPoolManager)) as HandicapPoolManager;
		
		
		// MUZZLE EFFECTS
		muzzleEffect1 = (Instantiate(muzzleEffectPrefab, new Vector3(0, 0, 0), Quaternion.Euler(0, 0, 0)) as GameObject).GetComponent(typeof(ParticleSystem)) as ParticleSystem;
		muzzleEffect2 = (Instantiate(muzzleEffectPrefab, new Vector3(0, 0, 0), Quaternion.Euler(0, 0, 0)) as GameObject).GetComponent(typeof(ParticleSystem)) as ParticleSystem;
		
		muzzleEffect1.transform.parent = ammo1Trans;
		muzzleEffect1.transform.position = ammo1Trans.position;
		
		muzzleEffect2.transform.parent = ammo2Trans;
		muzzleEffect2.transform.position = ammo2Trans.position;
	}

	private void Update()
	{
		bool gameIsInBossMode = Globals.gameStats.isInBossMode;
		
		if(oldIsInBossMode != gameIsInBossMode)
		{
			if(gameIsInBossMode)
			{
				bossModeElapsedTime = 0f;
				OnBossModeStart();
			}
			else
			{
				OnBossModeEnd();
			}
		}
		
		if(gameIsInBossMode)
		{
			bossModeElapsedTime += Time.deltaTime;

			// Alpha follows the sine of the phase, which advances 5 radians per second, so one
			// full cycle lasts about 1.26 s.
			float a = Mathf.Sin(sinTimer);
			sinTimer += 5f * Time.deltaTime;
			if(sinTimer > Mathf.PI * 2f)
			{
				sinTimer -= Mathf.PI * 2f;
			}
			
			Color tempColor = lblBoss.color;
			tempColor.a = a;
			lblBoss.color = tempColor;
		}
		
		// After boss mode ends, the boss stays active for 10 s. It is then hidden and parked at y
		// = 100000 with identity rotation so the pooled object can be reused.
		if(destroyBoss)
		{
			destroyBossTimer += Time.deltaTime;
			
			if(destroyBossTimer > 10f)
			{
				if(activeBoss != null)
				{
					activeBoss.SetActive(false);
					
					activeBoss.transform.position = new Vector3(0, 100000, 0);
					activeBoss.transform.rotation = Quaternion.identity;
				}
				
				destroyBoss = false;
				destroyBossTimer = 0f;
			}
		}
		
		// show boss kill reward
		if(showingBossReward)
		{
			switch(bossRewardState)
			{
			// The panel rises at 400 units per second from the y = 0 set in OnBossModeEnd toward y
			// = 200, scaled by y / 200. It reaches the middle after 0.5 s at full scale. The 0.01
			// floor keeps the scale from being zero.
			case BossRewardState.MovingMid:
				float bossRewardMidPosY = 200;
				Vector3 bossRewardMidPos = panelBossRewardTrans.localPosition;
				bossRewardMidPos.y += 400f * Time.deltaTime;
				
				if(bossRewardMidPos.y >= bossRewardMidPosY- 0.1f)
				{
					bossRewardMidPos.y = bossRewardMidPosY;
					bossRewardState = BossRewardState.InMid;
				}
				
				panelBossRewardTrans.localPosition = bossRewardMidPos;
				
				float bossRewardScale1 = Mathf.Max(0.01f, bossRewardMidPos.y / bossRewardMidPosY);
				panelBossRewardTrans.localScale = new Vector3(bossRewardScale1, bossRewardScale1, bossRewardScale1);
				
				break;
				
			// The panel holds in the middle for 1 s before moving on.
			case BossRewardState.InMid:
				bossRewardInMidTimer += Time.deltaTime;
				
				if(bossRewardInMidTimer >= 1f)
				{
					bossRewardState = BossRewardState.MovingEnd;
					bossRewardInMidTimer = 0f;
				}
				break;
				
			// The panel slides right at 2 × nguiScreenRight per second toward nguiScreenRight − 25
			// and shrinks as 1 − x / end. On arrival it credits gems equal to killedBossCount (the
			// third kill gives 3) to the session and player totals, hides the panel and sets the
			// state back to MovingMid for the next kill.
			case BossRewardState.MovingEnd:
				float bossRewardEndPosX = Globals.screenManager.nguiScreenRight - 25f;
				Vector3 bossRewardEndPos = panelBossRewardTrans.localPosition;
				bossRewardEndPos.x += 2f * Globals.screenManager.nguiScreenRight * Time.deltaTime;
				
				if(bossRewardEndPos.x >= bossRewardEndPosX- 0.1f)
				{
					audioManager.GemPickPlay();
					
					Globals.gameStats.pickedGem += Globals.gameStats.killedBossCount;
					 
					Globals.playerStats.totalGems += Globals.gameStats.killedBossCount;
					Globals.playerStats.lifetimeGems += Globals.gameStats.killedBossCount;
					
					bossRewardEndPos.x = bossRewardEndPosX;
					bossRewardState = BossRewardState.MovingMid;
					
					showingBossReward = false;
					panelBossReward.SetActive(false);
				}
				
				panelBossRewardTrans.localPosition = bossRewardEndPos;
				
				float bossRewardScale2 = Mathf.Max(0.01f, 1f - (bossRewardEndPos.x / bossRewardEndPosX));
				panelBossRewardTrans.localScale = new Vector3(bossRewardScale2, bossRewardScale2, bossRewardScale2);
				
				break;
			default:
				break;
			}
		} // END - SHOW BOSS KILL REWARDS

		// These run every frame whatever the mode, so shots already in flight keep moving and the
		// warning keeps fading after boss mode ends.
		UpdatePlaneAmmo();
		UpdateBossWarning();
		
		// Stored last so that the next frame can detect a transition.
		oldIsInBossMode = gameIsInBossMode;
	}

	/// <summary>
	/// Shows the fire warning and resets the health bar and pulse phase if the panel was hidden. It
	/// then switches music, drops the plane's shield and activates the next boss from the pool.
	/// </summary>
	private void OnBossModeStart()
	{
		showBossWarning = true;
		
		if(!panelBoss.activeSelf)
		{
			panelBoss.SetActive(true);
			progBossHealth.value = 1f;
			sinTimer = 0f;
		}
		
		// Finishes any pending cleanup right away. Otherwise the running 10 s timer would later
		// hide the boss that is about to be assigned to activeBoss.
		if(destroyBoss)
		{
			if(activeBoss != null)
			{
				activeBoss.SetActive(false);
				
				activeBoss.transform.position = new Vector3(0, 100000, 0);
				activeBoss.transform.rotation = Quaternion.identity;
			}
			
			destroyBoss = false;
			destroyBossTimer = 0f;
		}

		audioManager.InGameMusicStop();
		audioManager.InGameMusic2Play();
		Globals.selectedPlane.shieldMode = ShieldMode.NoShield;
		
		activeBoss = handicapPoolManager.bossPool[handicapPoolManager.bossPoolIndex];
		activeBoss.SetActive(true);
		// Round-robin through the pool: with three bosses the order is 0, 1, 2, 0.
		handicapPoolManager.bossPoolIndex = (handicapPoolManager.bossPoolIndex + 1) % handicapPoolManager.bossPool.Count;
	}

	/// <summary>
	/// Hides the panel, restores the normal music and schedules the 10 s boss cleanup. On game over
	/// it stops there, so no kill, warning or reward follows. Otherwise it counts the kill, shows
	/// the cease-fire warning, notifies the mission controller and starts the reward animation from
	/// the local origin at 0.01 scale.
	/// </summary>
	private void OnBossModeEnd()
	{
		if(panelBoss.activeSelf)
		{
			panelBoss.SetActive(false);
		}
		
		audioManager.InGameMusic2Stop();
		audioManager.InGameMusicPlay();
		
		destroyBoss = true;
		destroyBossTimer = 0f;
		
		if(Globals.gameState == GameState.Over)
		{
			return;
		}
		
		showBossWarning = true;
		
		Globals.gameStats.killedBossCount++;
		Globals.playerStats.lifetimeKilledBossCount++;

		audioManager.BossKillPlay();
		
		inGameMissionController.HandleBossKill();
		
		// show reward for killing boss
		showingBossReward = true;
		bossRewardState = BossRewardState.MovingMid;
		bossRewardInMidTimer = 0f;
		// Shows the same number of gems that MovingEnd later credits.
		lblBossRewardValue.text = Globals.gameStats.killedBossCount.ToString();
		panelBossRewardTrans.localPosition = new Vector3(0, 0, 0);
		panelBossRewardTrans.localScale = new Vector3(0.01f, 0.01f, 0.01f);
		panelBossReward.SetActive(true);
	}

	/// <summary>
	/// Time keeps accumulating outside boss mode, so the first volley after boss mode starts can
	/// fire at once.
	/// </summary>
	private void UpdatePlaneAmmo()
	{
		planeAmmoLaunchElapsedTime += Time.deltaTime;
		if(Globals.gameStats.isInBossMode
			&& Globals.selectedPlane.isAlive
			&& Globals.gameState == GameState.Playing
			&& inputManager.screenFireTouched
			&& planeAmmoLaunchElapsedTime >= planeAmmoLaunchInterval)
		{
			audioManager.PlaneAmmoFirePlay();
			
			// current pool index
			int tmpPoolIndex = handicapPoolManager.planeAmmoPoolIndex;
			// circular index increment
			handicapPoolManager.planeAmmoPoolIndex = (tmpPoolIndex + 1) % handicapPoolManager.planeAmmoPool.Count;
			
			// get ammo1 from pool
			GameObject ammoObj1 = handicapPoolManager.planeAmmoPool[tmpPoolIndex];
			if(ammoObj1 != null)
			{
				Transform ammoTrans1 = ammoObj1.transform;
				
				ammoTrans1.position = ammo1Trans.position;
				// Each shot faces the plane's lookDirection, because the move loop below advances
				// shots along their own forward axis.
				ammoTrans1.rotation = Quaternion.LookRotation(planeMover.lookDirection);
				
				ammoObj1.SetActive(true);
				
				// The muzzle flash is skipped on low graphics quality, but the shot still fires.
				if(Globals.graphicsQuality != GraphicsQuality.Low)
				{
					muzzleEffect1.Play();
				}
			}
			
			// get ammo2 from pool
			tmpPoolIndex = handicapPoolManager.planeAmmoPoolIndex;
			// circular index increment
			handicapPoolManager.planeAmmoPoolIndex = (tmpPoolIndex + 1) % handicapPoolManager.planeAmmoPool.Count;
			
			GameObject ammoObj2 = handicapPoolManager.planeAmmoPool[tmpPoolIndex];
			if(ammoObj2 != null)
			{
				Transform ammoTrans2 = ammoObj2.transform;
				
				ammoTrans2.position = ammo2Trans.position;
				ammoTrans2.rotation = Quaternion.LookRotation(planeMover.lookDirection);
				
				ammoObj2.SetActive(true);
				
				if(Globals.graphicsQuality != GraphicsQuality.Low)
				{
					muzzleEffect2.Play();
				}
			}
			
			planeAmmoLaunchElapsedTime = 0f;
		}
		
		// move ammos
		foreach(GameObject planeAmmo in handicapPoolManager.planeAmmoPool)
		{
			if(planeAmmo.activeSelf)
			{
				Transform planeAmmoTrans = planeAmmo.transform;
				
				// update position moving forward
				planeAmmoTrans.position = planeAmmoTrans.position + planeAmmoTrans.forward.normalized * (planeMover.speed + 100f) * Time.deltaTime;
				
				// deactivate ammos if they are too far away
				if(Utility.DistSquare(planeAmmoTrans.position, planeObjTrans.position) > 25000f)
				{
					DeactivateAmmo(planeAmmoTrans);
				}
			}
		}
	}

	/// <summary>
	/// Parks a shot at y = 100000 and deactivates it; a null transform is ignored.
	/// </summary>
	public void DeactivateAmmo(Transform ammoTrans)
	{
		if(ammoTrans != null)
		{
			ammoTrans.position = new Vector3(0, 100000, 0);
			ammoTrans.rotation = Quaternion.identity;
			ammoTrans.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Set to 1 whenever a new encounter opens the panel.
	/// </summary>
	public void SetBossHealthBarValue(float val)
	{
		progBossHealth.value = val;
	}

	/// <summary>
	/// Only when the label is inactive does it reset to opaque red at scale 1 and pick its text:
	/// fire-at-will in boss mode, cease-fire otherwise. Alpha then falls 1 per second while scale
	/// grows 1.55 per second, so the label hides after about 1 s at a scale of about 2.55.
	/// </summary>
	private void UpdateBossWarning()
	{
		if(showBossWarning)
		{
			if(!lblBossWarningObj.activeSelf)
			{
				lblBossWarning.color = Color.red;
				lblBossWarningTrans.localScale = new Vector3(1f, 1f, 1f);
				
				lblBossWarning.text = Globals.gameStats.isInBossMode ? LanguageHelper.GetFireAtWillText() : LanguageHelper.GetCeaseFireText();
				lblBossWarningObj.SetActive(true);
			}
			
			Color tempColor = lblBossWarning.color;
			tempColor.a = Mathf.Max(0f, tempColor.a - Time.deltaTime);
			lblBossWarning.color = tempColor;
			
			lblBossWarningTrans.localScale += new Vector3(Time.deltaTime, Time.deltaTime, Time.deltaTime) * 1.55f;
			
			if(tempColor.a <= 0.01f)
			{
				showBossWarning = false;
				lblBossWarningObj.SetActive(false);
			}
		}
	}
}
