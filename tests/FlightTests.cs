using System;
using UnityEngine;
using Xunit;
using static Run;

public class FlightTests
{
	static HandicapPoolManager Pool() { return GameObject.Find("Main Manager").GetComponent<HandicapPoolManager>(); }
	/// <summary>
	/// The tag is built from the selected plane's index, so index 2 looks for "Plane2".
	/// </summary>
	static Transform Plane() { return GameObject.FindGameObjectWithTag("Plane" + Globals.selectedPlane.index).transform; }
	static LandscapeManager Land() { return GameObject.Find("Landscape Manager").GetComponent<LandscapeManager>(); }

	// Takes a free pooled obstacle and puts it at an offset from the plane.
	static GameObject PutAhead(string tag, Vector3 offset)
	{
		// If every pooled object of this tag is already active, Find gives null and the next line
		// throws.
		GameObject go = Pool().GetHandicapList(tag).Find(h => !h.activeSelf);
		// The position is set before SetActive, so the obstacle is already in place when it is
		// switched on.
		go.transform.position = Plane().position + offset;
		go.SetActive(true);
		return go;
	}

	static int ActiveCount(System.Collections.Generic.List<GameObject> list) { return list.FindAll(g => g.activeSelf).Count; }

	/// <summary>
	/// The assert fails the test if boss mode has not come by the time Wait gives up.
	/// </summary>
	static void FlyToBoss() { Wait(() => Globals.gameStats.isInBossMode, 6000); Assert.True(Globals.gameStats.isInBossMode); }

	[Fact]
	public void TouchJoystickFireTiltAndGamepadSteerThePlane()
	{
		Boot(); Play();
		InGameInputManager input = GameObject.Find("Input Manager").GetComponent<InGameInputManager>();
		float z = Plane().position.z;
		SteerRight();
		Engine.Frames(60);
		Assert.True(input.screenJoystickTouched);
		Assert.False(input.screenFireTouched);
		Assert.Equal(1f, input.horizontalTilt, 3);
		// Right of a plane heading +x is -z.
		Assert.True(Plane().position.z < z - 10f);

		// A touch at x 200 on the 1280-wide screen counts as fire and not as the joystick, so the
		// joystick flag drops.
		Host.Run("touch 200 360");
		Engine.Frames(1);
		Assert.True(input.screenFireTouched);
		Assert.False(input.screenJoystickTouched);
		// After release, one frame gives the touch its Ended phase and clears the fire flag.
		Host.Run("release");
		Engine.Frames(1);
		Assert.False(input.screenFireTouched);

		ControlSettings c = Globals.controlSettings;
		c.horizontalControllerMode = c.verticalControllerMode = ControllerMode.Accelerometer;
		// The calibration offset is taken off the raw tilt, and verticalInvert flips the sign, so
		// the plane must lose height.
		c.calibrationOffsetX = 0.1f;
		c.verticalInvert = true;
		float y = Plane().position.y;
		Host.Run("tilt 0.2 0.1");
		Engine.Frames(30);
		// (0.2 - 0.1) × 3 over the sensitivity coefficient 0.65.
		Assert.Equal(0.3f / 0.65f, input.horizontalTilt, 3);
		Assert.Equal(-0.3f / 0.65f, input.verticalTilt, 3);
		Assert.True(Plane().position.y < y - 1f);

		// The mouse overrides the modes; its button fires.
		c.useMouse = true;
		// With verticalInvert still set, the point 960,540 on the 1280×720 screen must read as
		// +0.5 horizontally and -0.5 vertically.
		Host.Run("touch 960 540");
		Engine.Frames(1);
		Assert.Equal(0.5f, input.horizontalTilt, 3);
		Assert.Equal(-0.5f, input.verticalTilt, 3);
		Assert.True(input.screenFireTouched);

		// A gamepad overrides the mouse.
		c.verticalInvert = false;
		y = Plane().position.y;
		// The stick is held straight up, so the horizontal tilt is exactly 0; with invert now off
		// the plane must climb.
		Host.Run("gamepad 0 1");
		Engine.Frames(30);
		Assert.Equal(0f, input.horizontalTilt);
		Assert.True(Plane().position.y > y + 3f);
	}

	[Fact]
	public void TerrainStreamsAheadAndObstaclesFillItsSlotsWithinTheBudget()
	{
		Boot(); Play();
		LandscapeManager land = Land();
		GameObject first = land.lastTerrain;
		// The first piece is laid ahead of the plane along +x.
		Assert.True(first.transform.position.x > Plane().position.x);
		Assert.Equal(150f, first.transform.FindChild("Center").localPosition.z, 3);

		// The second piece (difficulty 1) holds one rock; its obstacles go back once the fourth is laid.
		Engine.Frames(60 * 5);
		Assert.False(first == land.lastTerrain);
		// After 5 s the next piece's entry lies at x 300, so the pieces are 300 long.
		Assert.Equal(300f, land.currentTerrainEnterPosition.x, 1);
		Assert.Equal(1f, Cost(300f, 600f));
		Engine.Frames(60 * 5);
		Assert.False(first.activeSelf);
		Assert.Equal(0f, Cost(300f, 600f));
		// Every obstacle on the newest piece fits the budget its difficulty gave.
		float x0 = land.lastTerrain.transform.position.x, cost = Cost(x0, x0 + 300f);
		Assert.True(cost > 0f && cost <= (Globals.gameStats.difficulty - 1) * 1.2f);
	}

	// The difficulty of the active obstacles between two x positions.
	static float Cost(float x0, float x1)
	{
		// Only active obstacles of the three tags count, with x0 inclusive and x1 exclusive, so
		// neighbouring pieces are never counted twice.
		float cost = 0f;
		foreach (string tag in new[] { "Rock", "Turret", "Helicopter" })
			foreach (GameObject h in Pool().GetHandicapList(tag))
				if (h.activeSelf && h.transform.position.x >= x0 && h.transform.position.x < x1)
					cost += h.GetComponent<ObjectProperties>().difficultyLevel;
		return cost;
	}

	[Fact]
	public void CameraMagnetsPullTheCameraCapped()
	{
		Boot(); Play();
		Globals.gameState = GameState.Paused;
		Transform magnet = Land().lastTerrain.transform.FindChild("CamMagnets").GetChild(0);
		// The plane is put 5 behind, 2 below and 3 to the side of the first magnet on the newest
		// piece.
		Plane().position = magnet.position + new Vector3(-5f, -2f, 3f);
		Engine.Frames(120);
		// Taking away the unpulled camera spot, 30 behind and 8 above the plane, leaves only the
		// magnet's pull.
		Vector3 pull = Camera.main.transform.position - (Plane().position + new Vector3(-30f, 8f, 0f));
		// The pull is up and sideways toward the magnet, capped at 60 × 0.1.
		Assert.Equal(6f, pull.magnitude, 1);
		// Both z offsets have the same sign only if the camera moved toward the magnet's side.
		Assert.True(pull.y > 0f && pull.z * (magnet.position.z - Plane().position.z) > 0f);
	}

	[Fact]
	public void ObstaclesDamageAlternateSidesAndTerrainKills()
	{
		Boot(); Play();
		PutAhead("Rock", new Vector3(20f, 0f, 0f));
		Engine.Frames(30);
		// 50 damage × 0.8 on easy, left first, taken by the armor.
		Assert.Equal(40f, Globals.selectedPlane.damageLeft, 3);
		Assert.Equal(60f, Globals.selectedPlane.currentArmor, 3);
		PutAhead("Rock", new Vector3(20f, 0f, 0f));
		Engine.Frames(30);
		// The second rock lands on the other side with the same 40.
		Assert.Equal(40f, Globals.selectedPlane.damageRight, 3);

		// Held right steering for 2.5 s reaches the terrain wall.
		SteerRight();
		Engine.Frames(150);
		Assert.Equal(HandicapType.Terrain, Globals.lastCollidedHandicap);
		Assert.False(Globals.selectedPlane.isAlive);
		Assert.Equal(GameState.Over, Globals.gameState);
	}

	[Fact]
	public void HelicopterSoundsOnceAndTurretLeadsAndRecyclesItsShells()
	{
		Boot(); Play();
		AudioSource[] sounds = GameObject.Find("Audio Manager").GetComponents<AudioSource>();
		Func<int> playing = () => Array.FindAll(sounds, s => s.isPlaying).Length;
		int n = playing();
		// At 0.9 s from the plane.
		PutAhead("Helicopter", new Vector3(120f, 0f, 20f));
		// After 30 frames (0.5 s) the helicopter is still out of earshot; 60 more frames (1.5 s in
		// all) pass the 0.9 s mark, and exactly one more sound plays.
		Engine.Frames(30);
		Assert.Equal(n, playing());
		Engine.Frames(60);
		Assert.Equal(n + 1, playing());
		Array.ForEach(sounds, s => s.Stop());
		// Still nothing plays 30 frames after the sounds are stopped, so the helicopter sounds
		// only once.
		Engine.Frames(30);
		Assert.Equal(0, playing());

		GameObject turret = PutAhead("Turret", new Vector3(600f, 0f, 40f));
		Engine.Frames(15);
		GameObject shell = Pool().turretAmmoPool.Find(a => a.activeSelf);
		Vector3 reference = turret.transform.FindChild("Reference").position;
		// Aimed ahead of the plane, not at it.
		Assert.True(shell.transform.forward.x > (Plane().position - reference).normalized.x);
		Engine.Frames(60 * 5);
		// Exactly 15 shells are active after five more seconds of firing, so spent shells go back
		// to the pool.
		Assert.Equal(15, ActiveCount(Pool().turretAmmoPool));
	}

	[Fact]
	public void HeldFireKillsTheBossAndPaysGemsAfterTheFlyIn()
	{
		// The sturdiest plane, over the rocks, outlasts the turrets' shells.
		Boot();
		// The index is set before Play, so the run uses plane 2 and Plane() looks for "Plane2".
		Globals.selectedPlane.index = 2;
		Play();
		// A touch on the right side dragged upward holds the joystick for a second, then lets go.
		Host.Run("touch 1100 360");
		Engine.Frames(2);
		Host.Run("touch 1100 520");
		Engine.Frames(60);
		Host.Run("release");
		FlyToBoss();
		// The gem total is read before the fight, so only the boss's payout is counted.
		int gems = Globals.playerStats.totalGems;
		Engine.Frames(2);
		Assert.True(GameObject.Find("panelBoss").activeSelf);
		GameObject boss = Pool().bossPool[0];
		Assert.True(boss.activeSelf);
		Assert.InRange(Vector3.Distance(boss.transform.position, Plane().position), 105f, 111f);

		Host.Run("touch 200 360");
		Engine.Frames(12);
		// Twelve frames of held fire leave exactly two shells in flight.
		Assert.Equal(2, ActiveCount(Pool().planeAmmoPool));
		UISlider bar = GameObject.Find("progBossHealth").GetComponent<UISlider>();
		// After 2 s at ten hits a second, the bar must have fallen to between 0.7 and 0.85.
		Engine.Frames(120);
		// Ten hits a second, each shell recycled by its hit.
		Assert.InRange(bar.value, 0.7f, 0.85f);
		Engine.Frames(60 * 6);
		Assert.False(Globals.gameStats.isInBossMode);
		Assert.Equal(1, Globals.gameStats.killedBossCount);
		Assert.Equal(0f, bar.value);
		Assert.True(boss.transform.FindChild("Turret1").GetComponent<TurretLauncher>().ceaseFire);
		// The gem is paid only after three more seconds, once the fly-in is done.
		Engine.Frames(60 * 3);
		Assert.Equal(gems + 1, Globals.playerStats.totalGems);
		Assert.Equal(1, Globals.gameStats.pickedGem);
	}

	[Fact]
	public void DeathInBossModePaysNothing()
	{
		Boot(); Play();
		int gems = Globals.playerStats.totalGems;
		FlyToBoss();
		// Steering into the wall during the boss fight ends the run before any kill.
		SteerRight();
		Engine.Frames(60 * 4);
		Assert.Equal(GameState.Over, Globals.gameState);
		Assert.False(Globals.gameStats.isInBossMode);
		Assert.Equal(0, Globals.gameStats.killedBossCount);
		Assert.Equal(gems, Globals.playerStats.totalGems);
	}
}
