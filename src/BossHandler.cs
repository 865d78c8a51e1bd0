/*
 * Each time the pooled boss is enabled, it refills its health, lets its turrets fire and looks up
 * the selected plane and the managers. Update acts only in boss mode while health remains: it
 * places the boss aheadDistance along the plane's look direction, turns it to face the plane, and
 * counts each active plane ammo within 20 units as one hit. At zero health its turrets cease fire
 * and isInBossMode is cleared.
 */
using UnityEngine;

/// <summary>
/// A pooled boss. While boss mode lasts it keeps itself ahead of the plane and loses health to the
/// plane's ammo; at zero its turrets cease fire and boss mode ends.
/// </summary>
public class BossHandler : MonoBehaviour
{
	private float maxHealth = 60f;
	private float health;
	private float aheadDistance = 110f;
	/// <summary>
	/// 400 is 20 squared; comparing squared distances avoids a square root.
	/// </summary>
	private float hitDistSquare = 400f;

	private Transform planeObjTrans;
	private PlaneMover planeMover;
	private BossManager bossManager;
	private HandicapPoolManager handicapPoolManager;

	private void OnEnable()
	{
		health = maxHealth;
		SetCeaseFire(false);

		planeObjTrans = GameObject.FindGameObjectWithTag("Plane" + Globals.selectedPlane.index).transform;
		planeMover = planeObjTrans.GetComponent<PlaneMover>();
		bossManager = GameObject.Find("Game Manager").GetComponent<BossManager>();
		handicapPoolManager = GameObject.Find("Main Manager").GetComponent<HandicapPoolManager>();
	}

	private void Update()
	{
		if(!Globals.gameStats.isInBossMode || health <= 0f)
			return;

		transform.position = planeObjTrans.position + planeMover.lookDirection.normalized * aheadDistance;
		// The boss looks back along the plane's direction, toward the plane.
		transform.rotation = Quaternion.LookRotation(-planeMover.lookDirection);

		// Each hit costs 1 of the 60 health points, so 60 hits finish the boss. After 15 hits the
		// bar shows 45 / 60 = 0.75.
		foreach(GameObject ammo in handicapPoolManager.planeAmmoPool)
		{
			if(ammo.activeSelf && Utility.DistSquare(ammo.transform.position, transform.position) < hitDistSquare)
			{
				bossManager.DeactivateAmmo(ammo.transform);
				health -= 1f;
				bossManager.SetBossHealthBarValue(Mathf.Max(0f, health / maxHealth));
			}
		}

		if(health <= 0f)
		{
			SetCeaseFire(true);
			Globals.gameStats.isInBossMode = false;
		}
	}

	private void SetCeaseFire(bool ceaseFire)
	{
		// Only direct children are checked for a TurretLauncher.
		for(int i = 0; i < transform.childCount; i++)
		{
			TurretLauncher turret = transform.GetChild(i).GetComponent<TurretLauncher>();
			if(turret != null)
				turret.ceaseFire = ceaseFire;
		}
	}
}
