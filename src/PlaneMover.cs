/*
 * Every plane object runs Awake, but only the one tagged for the selected plane survives it; that
 * one resets the game, copies its stats from the AirplaneManager prefs and starts the run. Update
 * advances a base position along lookDirection and places the plane at a strafe and climb offset
 * from it, so steering never bends the forward path. It counts distance and score until the plane
 * dies, then ends the game once.
 */
using UnityEngine;

/// <summary>
/// Flies the selected plane: forward along lookDirection at speed, strafing and climbing from the
/// input's tilts, and counts the run's time, distance and score. A plane that is not selected hides
/// itself; the selected one starts the run.
/// </summary>
public class PlaneMover : MonoBehaviour
{
	public float speed;
	public float trivialSpeed;
	public Vector3 lookDirection = new Vector3(1, 0, 0);
	public Vector3 startPosition;
	public float strafeDist;
	public float elevateDist;
	public float startElevateDist;
	public float rollRot;
	public float pitchRot;
	public HorizontalMoveDirection horizontalMoveDirection = HorizontalMoveDirection.None;
	public bool turnPointPassed;
	public float resetTimer;
	public float resetBlinkTimer;

	private float autoPilotTimer;
	private InGameInputManager inputManager;

	private void Awake()
	{
		// Selected index 2 keeps only the object tagged Plane2.
		if(tag != "Plane" + Globals.selectedPlane.index)
		{
			gameObject.SetActive(false);
			return;
		}

		Globals.ResetGame();
		AirplanePrefs prefs = GameObject.Find("Main Manager").GetComponent<AirplaneManager>().airplanePrefs[Globals.selectedPlane.index];
		SelectedPlane plane = Globals.selectedPlane;
		plane.maneuverability = prefs.maneuverability;
		plane.maxHealth = plane.currentHealth = prefs.maxHealth;
		plane.maxArmor = prefs.maxArmor;
		plane.currentArmor = prefs.currentArmor;
		plane.maxFuel = plane.currentFuel = prefs.maxFuel;
		trivialSpeed = speed = prefs.speed;

		Globals.gamesPlayed++;
		Globals.gameStats.difficulty = Utility.GetStartDifficultyByDifficulty();
		Globals.gameState = GameState.Playing;

		startPosition = transform.position;
		inputManager = GameObject.Find("Input Manager").GetComponent<InGameInputManager>();
		AudioManager audioManager = GameObject.Find("Audio Manager").GetComponent<AudioManager>();
		audioManager.InGameMusicPlay();
		audioManager.StartLoopSfx();
	}

	private void Update()
	{
		if(Globals.gameState != GameState.Playing)
			return;

		SelectedPlane plane = Globals.selectedPlane;
		if(!plane.isAlive)
		{
			Globals.gameState = GameState.Over;
			Globals.gameStats.isInBossMode = false;
			// The state change stops later frames, so OnGameOver runs once.
			speed = 0f;
			GameObject.Find("Game Manager").GetComponent<InGameMenuManager>().OnGameOver();
			return;
		}

		float dt = Time.deltaTime;
		// The head start flies at double speed for a few seconds.
		autoPilotTimer = plane.shieldMode == ShieldMode.AutoPilot ? autoPilotTimer + dt : 0f;
		// After 5 s of AutoPilot the shield ends; the timer restarts at zero whenever the mode is
		// anything else.
		if(autoPilotTimer > 5f)
			plane.shieldMode = ShieldMode.NoShield;
		speed = plane.shieldMode == ShieldMode.AutoPilot ? 2f * trivialSpeed : trivialSpeed;

		// After a save-me the plane blinks and is not hit for a few seconds.
		if(Globals.gameStats.isNewlyReseted)
		{
			resetTimer += dt;
			resetBlinkTimer += dt;
			if(resetBlinkTimer > 0.2f)
			{
				resetBlinkTimer = 0f;
				// Toggles every 0.2 s, about 15 times over the 3 s.
				renderer.enabled = !renderer.enabled;
			}
			if(resetTimer > 3f)
			{
				Globals.gameStats.isNewlyReseted = false;
				renderer.enabled = true;
			}
		}

		float horizontalTilt = inputManager.horizontalTilt;
		float verticalTilt = inputManager.verticalTilt;
		// Maneuverability 10 at full tilt moves the plane 5 units per second sideways or up.
		float sideSpeed = plane.maneuverability * 0.5f;
		strafeDist += horizontalTilt * sideSpeed * dt;
		elevateDist += verticalTilt * sideSpeed * dt;
		startElevateDist = Mathf.Lerp(startElevateDist, 0f, 2f * dt);
		// Tilts within 0.1 of zero count as no horizontal move.
		horizontalMoveDirection = horizontalTilt > 0.1f ? HorizontalMoveDirection.Right : (horizontalTilt < -0.1f ? HorizontalMoveDirection.Left : HorizontalMoveDirection.None);

		Vector3 forward = lookDirection.normalized;
		// For the default forward of (1, 0, 0) this gives (0, 0, -1).
		Vector3 right = Vector3.Cross(Vector3.up, forward).normalized;
		startPosition += forward * speed * dt;
		// Offsets are added to the moving base each frame instead of accumulating in the
		// transform.
		transform.position = startPosition + right * strafeDist + Vector3.up * (elevateDist + startElevateDist);

		// Full tilt eases the roll toward -45 degrees and the pitch toward -30 degrees, at a rate
		// of 5 per second.
		rollRot = Mathf.Lerp(rollRot, -45f * horizontalTilt, 5f * dt);
		pitchRot = Mathf.Lerp(pitchRot, -30f * verticalTilt, 5f * dt);
		transform.rotation = Quaternion.LookRotation(forward) * Quaternion.Euler(pitchRot, 0f, rollRot);

		float distance = speed * dt;
		float scoreCoeff = Utility.GetScoreCoeffByDifficulty() * Globals.playerStats.scoreMultiplier;
		// Score per frame is the distance times the difficulty coefficient and the player's
		// multiplier, doubled once by DoubleScore or the booster and halved by HalfScore.
		// AutoPilot's double speed also doubles the distance and the score.
		if(plane.shieldMode == ShieldMode.DoubleScore || Globals.gameStats.startedWithScoreBooster)
			scoreCoeff *= 2f;
		if(plane.shieldMode == ShieldMode.HalfScore)
			scoreCoeff *= 0.5f;
		Globals.gameStats.elapsedTime += dt;
		Globals.gameStats.flyDistance += distance;
		Globals.gameStats.score += distance * scoreCoeff;
	}
}
