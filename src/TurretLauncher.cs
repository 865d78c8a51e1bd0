/*
 * Fires ammo from a shared pool at the selected plane, aiming ahead of it, and moves the shots it
 * owns until they are retired. Every launchInterval seconds, unless ceaseFire is set, Update fires
 * when the plane is within launchDistance of the Reference sibling. It then takes the next object
 * from HandicapPoolManager's cyclic turretAmmoPool, aims it and queues it. Queued shots fly along
 * a fixed direction at speed, and once the queue reaches a cap derived from ammoCountCoeff and
 * launchInterval, the oldest is parked and dropped. All owned shots are deactivated when the plane
 * is missing or dead or the component is disabled.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Pairs a fired shot's transform with the unit direction it keeps for its whole flight.
/// </summary>
public class Ammo {
	public Transform ammoTrans;
	public Vector3 direction;

	public Ammo(Transform ammoTransform, Vector3 dir) {
		ammoTrans = ammoTransform;
		direction = dir;
	}
}

public class TurretLauncher : MonoBehaviour {
	public float launchDistance = 1000f;
	
	[HideInInspector]
	public bool ceaseFire;
	
	[HideInInspector]
	public float launchInterval = 0.2f;
	
	[HideInInspector]
	public float speed = 200f;
	
	[HideInInspector]
	public float ammoCountCoeff = 3f;
	
	/// <summary>
	/// Shots in flight, oldest first, so the cap in Update retires the oldest.
	/// </summary>
	private Queue<Ammo> activeAmmoList = new Queue<Ammo>();
	
	private bool initialized;
	
	private float elapsedTime;
	
	private Transform planeObjTrans;
    
	private Transform parentTrans;
	
	private Transform referenceTrans;
	
	private ParticleSystem muzzleEffect;
	
	private HandicapPoolManager handicapPoolManager;
	
	private PlaneMover planeMover;
	
	private AudioManager audioManager;
	
	void Awake() {
		// Requires a scene object named Main Manager carrying HandicapPoolManager.
		this.handicapPoolManager = GameObject.Find("Main Manager").GetComponent(typeof(HandicapPoolManager)) as HandicapPoolManager;
	}
	
	void Start() {
		this.parentTrans = transform;
		// Reference is a sibling under the same parent; range checks and aiming are measured from
		// it, while shots spawn at this transform.
		this.referenceTrans = parentTrans.parent.FindChild("Reference");
		
		Transform muzzleEffectTransform = parentTrans.FindChild("MuzzleEffect");
		if(muzzleEffectTransform != null) {
			GameObject muzzleEffectGo = muzzleEffectTransform.gameObject;
			
			if(muzzleEffectGo != null) {
				muzzleEffect = muzzleEffectGo.GetComponent<ParticleSystem>();
			}
		}
	}
	
	void Update () {
		if(this.IsPlaneAvailable() == false || Globals.selectedPlane.isAlive == false) {
			this.DeactivateAmmos();
			return;
		}
		
		if(this.initialized == false) {
			// Runs once after each enable, on the first frame the plane is available and alive.
			this.Initialize();
		}
		
		this.elapsedTime += Time.deltaTime;
		
		if(this.ceaseFire == false && null != this.audioManager) {
			// Coefficient is 1 at the turret's horizontal position, 0 at √300000 ≈ 548 units and
			// negative beyond that.
			this.audioManager.TurretAddCoeff(1f - Utility.DistSquareHorizontal(this.parentTrans.position, this.planeObjTrans.position) / 300000f);
		}
		
		if(this.ceaseFire == false && this.elapsedTime >= this.launchInterval) {
			float distToLauncher = Vector3.Distance(this.planeObjTrans.position, this.referenceTrans.position);
			
			if(distToLauncher < this.launchDistance) {
				int ammoPoolIndex = this.handicapPoolManager.turretAmmoPoolIndex;
				// Pool index advances cyclically; with 5 pooled shots, index 4 is followed by 0.
				this.handicapPoolManager.turretAmmoPoolIndex = (this.handicapPoolManager.turretAmmoPoolIndex + 1) % this.handicapPoolManager.turretAmmoPool.Count;
				
				GameObject ammo = this.handicapPoolManager.turretAmmoPool[ammoPoolIndex];
				
				if(ammo != null) {
					Transform ammoTransform = ammo.transform;
					
					// Flight time is the distance divided by the combined speeds, padded by 1%:
					// distance 600, ammo speed 200, plane speed 100 gives 1.01 × 600 / 300 = 2.02
					// s.
					float ammoTime = (1.01f * distToLauncher / (this.speed + this.planeMover.speed));
					// Aims at where the plane would be after that time on its current heading; in
					// the example above, 100 × 2.02 = 202 units ahead.
					Vector3 lookDirection = (this.planeObjTrans.position + this.planeMover.lookDirection.normalized * this.planeMover.speed * ammoTime - this.referenceTrans.position).normalized;
					
					activeAmmoList.Enqueue(new Ammo(ammoTransform, lookDirection));
					
					ammoTransform.position = this.parentTrans.position;
					ammoTransform.rotation = Quaternion.LookRotation(lookDirection);
					
					ammo.SetActive(true);
					
					if(Globals.graphicsQuality != GraphicsQuality.Low && muzzleEffect != null) {
						muzzleEffect.Play();
					}
				}
			}
			
			// The timer resets even when the plane was out of range or the slot was null, so the
			// next attempt waits a full interval.
			this.elapsedTime = 0f;
		}
		
		foreach(Ammo ammo in this.activeAmmoList) {
			Transform ammoTransform = ammo.ammoTrans;
			ammoTransform.position = ammoTransform.position + ammo.direction * this.speed * Time.deltaTime;
			
			// Plays the fly-by sound on every frame a shot is within √50 ≈ 7.07 units of the
			// plane.
			if(null != this.audioManager && Utility.DistSquare(ammoTransform.position, this.planeObjTrans.position) < 50f) {
				this.audioManager.FlyByPlay();
			}
		}
		
		// With ammoCountCoeff 3 and launchInterval 0.2, the cap is 16; at most one shot is retired
		// per frame.
		if(activeAmmoList.Count >= (int)(this.ammoCountCoeff / launchInterval) + 1) {
			Ammo ammo = activeAmmoList.Dequeue();
			this.DeactivateAmmo(ammo.ammoTrans);
		}
	}
	
	void OnDisable() {
		// Clearing the flag makes re-enabling restart the launch timer through Initialize.
		this.initialized = false;
		this.DeactivateAmmos();
	}
	
	bool IsPlaneAvailable() {
		// Once found, the plane is cached; Unity's null check also treats a destroyed plane as
		// null, so a new tag search runs then.
		if(this.planeObjTrans == null) {
			GameObject planeObj = GameObject.FindGameObjectWithTag("Plane" + Globals.selectedPlane.index);
			
			if(planeObj == null) {
				return false;
			}
			
			this.planeMover = planeObj.GetComponent(typeof(PlaneMover)) as PlaneMover;
			this.planeObjTrans = planeObj.transform;
			
			return true;
		} else {
			return true;
		}
	}
	
	void DeactivateAmmo(Transform ammoTrans) {
		if(ammoTrans != null) {
			// Parks the shot far above the scene with a neutral rotation before hiding it.
			ammoTrans.position = new Vector3(0f, 100000f, 0f);
            ammoTrans.rotation = Quaternion.identity;
			ammoTrans.gameObject.SetActive(false);
		}
	}
	
	void DeactivateAmmos() {
		foreach(Ammo ammo in this.activeAmmoList) {
			this.DeactivateAmmo(ammo.ammoTrans);
		}
		
		this.activeAmmoList.Clear();
	}
	
	void Initialize() {
		this.initialized = true;
		this.elapsedTime = 0f;
		
		if(null == this.audioManager) {
			this.audioManager = GameObject.Find("Audio Manager").GetComponent(typeof(AudioManager)) as AudioManager;
		}
	}
}
