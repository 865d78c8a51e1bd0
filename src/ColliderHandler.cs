/*
 * Handles the plane's trigger contacts. Terrain kills the plane outright. Any other object shakes
 * the camera and plays hit sounds, and if it has ObjectProperties it also deals difficulty-scaled
 * damage on alternating sides. Contacts are ignored under the autopilot shield or right after a
 * reset.
 */
using UnityEngine;

public class ColliderHandler : MonoBehaviour
{
	private Effects effects;
	private PlaneMover planeMover;
	private FollowCamera followCamera;
	private AudioManager audioManager;
	
	/// <summary>
	/// Flipped before each damaging hit, so the first hit goes left and the sides then alternate.
	/// </summary>
	private bool lastDamageSide = false;
	
	private void Start()
	{
		effects = GetComponent(typeof(Effects)) as Effects;
		followCamera = GetComponent(typeof(FollowCamera)) as FollowCamera;
		planeMover = GetComponent(typeof(PlaneMover)) as PlaneMover;
		audioManager = GameObject.Find("Audio Manager").GetComponent(typeof(AudioManager)) as AudioManager;
	}

	private void Update()
	{
	}

	private void OnTriggerEnter(Collider other)
	{
		if(!Globals.selectedPlane.isAlive)
		{
			planeMover.speed = 0f;
			return;
		}
		
		if(Globals.selectedPlane.shieldMode == ShieldMode.AutoPilot || Globals.gameStats.isNewlyReseted)
		{
			return;
		}
		
		GameObject go = other.gameObject;
		if(go.tag == "TerrainCollider")
		{
			Globals.selectedPlane.isAlive = false;
			
			planeMover.speed = 0f;
			
			Globals.lastCollidedHandicap = HandicapType.Terrain;
		}
		else
		{
			followCamera.ShakeCamera();
			audioManager.HitPlay();
			audioManager.ExplosionPlay();
			
			ObjectProperties op = go.GetComponent<ObjectProperties>();
			// Objects without ObjectProperties still shake the camera and play sounds, but deal no
			// damage.
			if(op == null)
			{
				return;
			}
			
			Globals.lastCollidedHandicap = op.handicapType;
			
			// Rock hits under the Invulnerable shield are counted, and damage is still passed to
			// Hit.
			if(Globals.lastCollidedHandicap == HandicapType.Rock && Globals.selectedPlane.shieldMode == ShieldMode.Invulnerable)
			{
				Globals.gameStats.rocksHitWhileInvulnerable++;
			}
			
			float dmg = op.damageOnCollision * Utility.GetDamageCoeffByDifficulty();
			
			lastDamageSide = !lastDamageSide;
			if(lastDamageSide)
			{
				effects.ExplodeLeft();
				Globals.selectedPlane.Hit(DamageSide.Left, dmg);
			}
			else
			{
				effects.ExplodeRight();
				Globals.selectedPlane.Hit(DamageSide.Right, dmg);
			}
		}
	}
}
