/*
 * Builds gameScene: Game Manager with the run's controllers, the input and landscape managers, one
 * plane per entry in AirplaneManager.airplanePrefs, the camera and the boss HUD, then hands the
 * rest of the HUD and the missions to GameSceneHud and GameSceneMissions. FillPools, called from
 * MainScene, creates the inactive prefabs the pools copy: three terrain pieces with tagged
 * obstacle slots, camera magnets and ground and wall colliders; the obstacle kinds with their
 * counts; ammo; and two bosses with turrets. Part, Sphere, Particles and Prefab are small helpers
 * over SceneKit.
 */
using UnityEngine;

// Builds the scene's objects, as the Unity scene would hold them, and the placeholder prefabs the
// pools on Main Manager create their objects from.
public static class GameScene
{
	// A terrain piece is TerrainLength long along its forward and TerrainWidth wide.
	const float TerrainLength = 300f, TerrainWidth = 80f;

	public static void Build()
	{
		GameObject gameManager = SceneKit.Obj("Game Manager");
		SceneKit.Add<InGameMissionController>(gameManager);
		SceneKit.Add<MissionGUIManager>(gameManager);
		SceneKit.Add<PopupIAPManager>(gameManager);
		SceneKit.Add<MessageBoxManager>(gameManager);
		SceneKit.Add<InGameMenuManager>(gameManager);
		// The muzzle effect goes through Prefab, so it is inactive and registered before
		// BossManager receives it.
		SceneKit.Add<BossManager>(gameManager).muzzleEffectPrefab = Prefab(Particles(SceneKit.Obj("PlaneMuzzleEffect")));

		SceneKit.Add<InGameInputManager>(SceneKit.Obj("Input Manager"));

		GameObject landscape = SceneKit.Obj("Landscape Manager");
		SceneKit.Add<HandicapHandler>(landscape);
		SceneKit.Add<CamMagnetHandler>(landscape);
		SceneKit.Add<LandscapeManager>(landscape);

		// Relies on Main Manager from mainScene still being present; if it is missing, Find
		// returns null and this line throws.
		int planeCount = GameObject.Find("Main Manager").GetComponent<AirplaneManager>().airplanePrefs.Count;
		for (int i = 0; i < planeCount; i++)
		{
			// Each plane is tagged "Plane" + i, the tag BossHandler and LandscapeManager look up
			// for the selected plane's index.
			GameObject plane = Part("Plane" + i, null, new Vector3(0, 10, 0), "Plane" + i);
			SceneKit.Add<Renderer>(plane).bounds = new Bounds(Vector3.zero, new Vector3(8, 2, 6));
			Sphere(plane, 3f);
			SceneKit.Add<PlaneMover>(plane);
			SceneKit.Add<FollowCamera>(plane);
			SceneKit.Add<ColliderHandler>(plane);
			SceneKit.Add<Effects>(plane);
			Part("Ammo1", plane, new Vector3(-2, 0, 3));
			Part("Ammo2", plane, new Vector3(2, 0, 3));
			Particles(Part("ExplosionLeft", plane, new Vector3(-3, 0, 0)));
			Particles(Part("ExplosionRight", plane, new Vector3(3, 0, 0)));
		}

		// Tagged MainCamera, the tag Unity uses to identify the main camera.
		GameObject cam = Part("Main Camera", null, new Vector3(-30, 18, 0), "MainCamera");
		SceneKit.Add<Camera>(cam);

		GameObject panel = SceneKit.Obj("Panel");
		SceneKit.Add<PanelShaker>(panel);
		GameObject panelBoss = SceneKit.Obj("panelBoss", panel);
		SceneKit.Slider("progBossHealth", panelBoss);
		SceneKit.Label("lblBoss", panelBoss, "BOSS");
		SceneKit.Label("lblBossRewardValue", SceneKit.Obj("panelBossReward", panel));
		SceneKit.Label("lblBossWarning", panel);

		// Runs after Panel and Game Manager exist, because GameSceneHud finds both by name.
		GameSceneHud.Build();
		GameSceneMissions.Build();
	}

	// Fills the pools' prefab lists; MainScene calls it on Main Manager before the pools initialize.
	public static void FillPools(HandicapPoolManager handicaps, TerrainPoolManager terrains)
	{
		// Three interchangeable straight pieces; LandscapeManager picks a random inactive copy
		// from the pool each time it lays a piece.
		for (int i = 0; i < 3; i++)
			terrains.goStraightTerrainsPrefabList.Add(TerrainPrefab("Terrain" + i));

		// The obstacle's name and tag are the same, so the rock prefab matches terrain slots
		// tagged "Rock". It deals 50 damage, has difficulty 1 and a collider radius of 5.
		GameObject rock = Obstacle("Rock", HandicapType.Rock, 50f, 1f, 5f);
		// HandicapType has no turret or helicopter value, so these use None.
		GameObject turret = Obstacle("Turret", HandicapType.None, 30f, 2f, 4f);
		// Reference and Launcher share the same spot, 3 units above the turret's base.
		Part("Reference", turret, new Vector3(0, 3, 0));
		Turret("Launcher", turret, new Vector3(0, 3, 0));
		GameObject heli = Obstacle("Helicopter", HandicapType.None, 50f, 2f, 6f);
		SceneKit.Add<HelicopterHandler>(heli);
		Part("Propeller", heli, new Vector3(0, 2, 0));
		// Pool sizes: 12 rocks, 4 turrets and 4 helicopters.
		handicaps.handicapPrefabs.Add(new ObjectCountPair { ObjectPrefab = Prefab(rock), ObjectCount = 12 });
		handicaps.handicapPrefabs.Add(new ObjectCountPair { ObjectPrefab = Prefab(turret), ObjectCount = 4 });
		handicaps.handicapPrefabs.Add(new ObjectCountPair { ObjectPrefab = Prefab(heli), ObjectCount = 4 });

		// Turret shells are small obstacles: damage 2, difficulty 0, radius 1.
		handicaps.turretAmmoPrefab = Prefab(Obstacle("TurretAmmo", HandicapType.None, 2f, 0f, 1f));
		// Missile and plane ammo are bare objects with no collider or properties.
		handicaps.missileAmmoPrefab = Prefab(SceneKit.Obj("MissileAmmo"));
		handicaps.planeAmmoPrefab = Prefab(SceneKit.Obj("PlaneAmmo"));
		for (int i = 0; i < 2; i++)
		{
			GameObject boss = SceneKit.Obj("Boss" + i);
			SceneKit.Add<BossHandler>(boss);
			Part("Reference", boss, Vector3.zero);
			// Close beside the boss's Reference, that the shells aimed from it meet the plane.
			Turret("Turret1", boss, new Vector3(-1, 0, 0));
			Turret("Turret2", boss, new Vector3(1, 0, 0));
			// Two bosses, each registered as an inactive prefab.
			handicaps.bossPrefabs.Add(Prefab(boss));
		}
	}

	// Local x is across the piece, z along it from its entry; the slots' tags pick the pools.
	static GameObject TerrainPrefab(string name)
	{
		GameObject t = SceneKit.Obj(name);
		t.layer = LayerMask.NameToLayer("T4MObj");
		// The bounds are TerrainLength deep, so extents.z is 150 and LayTerrain spaces the pieces
		// 2 × 150 = 300 apart, exactly one length.
		SceneKit.Add<Renderer>(t).bounds = new Bounds(Vector3.zero, new Vector3(TerrainLength, 20, TerrainLength));
		GameObject slots = SceneKit.Obj("HandicapPositions", t);
		// Slot z values run from 60 to 270 inside the 300-long piece. The Turret slot sits 30 to
		// the side at ground height, and the Helicopter slot is raised to 18.
		Part("Slot0", slots, new Vector3(0, 10, 60), "Rock");
		Part("Slot1", slots, new Vector3(-12, 10, 110), "Rock");
		Part("Slot2", slots, new Vector3(30, 0, 150), "Turret");
		Part("Slot3", slots, new Vector3(12, 10, 190), "Rock");
		Part("Slot4", slots, new Vector3(0, 18, 230), "Helicopter");
		Part("Slot5", slots, new Vector3(0, 10, 270), "Rock");
		GameObject magnets = SceneKit.Obj("CamMagnets", t);
		Part("Magnet0", magnets, new Vector3(-25, 25, 100));
		Part("Magnet1", magnets, new Vector3(25, 25, 200));
		GameObject items = SceneKit.Obj("Items", t);
		Part("Item0", items, new Vector3(-10, 0, 0));
		Part("Item1", items, new Vector3(10, 0, 0));
		SceneKit.Add<TerrainCenterPositioner>(SceneKit.Obj("Center", t));
		// Big spheres under and beside the piece stand for its ground and walls.
		float r = 1000f;
		// A 1000-radius sphere centred 1000 below has its top at y 0 in the piece's middle. The
		// walls' centres lie 1000 + 40 to each side, so their inner surfaces are at x = ±40, half
		// of TerrainWidth.
		Sphere(Part("Ground", t, new Vector3(0, -r, TerrainLength / 2), "TerrainCollider"), r);
		Sphere(Part("WallLeft", t, new Vector3(-r - TerrainWidth / 2, 0, TerrainLength / 2), "TerrainCollider"), r);
		Sphere(Part("WallRight", t, new Vector3(r + TerrainWidth / 2, 0, TerrainLength / 2), "TerrainCollider"), r);
		return Prefab(t);
	}

	static GameObject Obstacle(string tag, HandicapType type, float damage, float difficulty, float radius)
	{
		// Created at the scene root, with the tag doubling as the name.
		GameObject go = Part(tag, null, Vector3.zero, tag);
		ObjectProperties op = SceneKit.Add<ObjectProperties>(go);
		op.handicapType = type;
		op.damageOnCollision = damage;
		op.difficultyLevel = difficulty;
		Sphere(go, radius);
		return go;
	}

	static void Turret(string name, GameObject parent, Vector3 localPos)
	{
		GameObject launcher = Part(name, parent, localPos);
		SceneKit.Add<TurretLauncher>(launcher);
		Particles(Part("MuzzleEffect", launcher, Vector3.zero));
	}

	/// <summary>
	/// localPos is relative to parent, or the world position when parent is null; the tag is set
	/// only when one is given.
	/// </summary>
	static GameObject Part(string name, GameObject parent, Vector3 localPos, string tag = null)
	{
		GameObject go = SceneKit.Obj(name, parent);
		go.transform.localPosition = localPos;
		if (tag != null)
			go.tag = tag;
		return go;
	}

	static void Sphere(GameObject go, float radius)
	{
		SceneKit.Add<SphereCollider>(go).radius = radius;
	}

	static GameObject Particles(GameObject go)
	{
		SceneKit.Add<ParticleSystem>(go);
		return go;
	}

	// Pool prefabs stay inactive, so their instances wake in the game scene when first placed.
	static GameObject Prefab(GameObject go)
	{
		go.SetActive(false);
		Engine.MakePrefab(go);
		return go;
	}
}
