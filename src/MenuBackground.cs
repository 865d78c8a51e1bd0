/*
 * Scrolls three terrain pieces along their negative right axis at terrainMoveSpeed units per
 * second as a menu backdrop. Awake takes the spacing from the first two pieces and puts the third
 * one spacing past the second. Each frame, a piece that has drifted twice the spacing from the
 * first piece's start is moved back relative to the next piece in the order 1, 2, 3, 1.
 */
using UnityEngine;

public class MenuBackground : MonoBehaviour {
	
	Transform terrain1Trans;
	Transform terrain2Trans;
	Transform terrain3Trans;
	
	Vector3 terrainDiff;
	
	Vector3 terrain1StartPos;
	
	float terrainMoveSpeed = 200f;
	
	void Awake() {
		this.terrain1Trans = GameObject.Find("Terrain1").transform;
		this.terrain2Trans = GameObject.Find("Terrain2").transform;
		this.terrain3Trans = GameObject.Find("Terrain3").transform;
		
		this.terrain1StartPos = this.terrain1Trans.position;
		// Spacing between neighbouring pieces; both the placement of the third piece and the wrap
		// distance are derived from it.
		this.terrainDiff = this.terrain2Trans.position - this.terrain1StartPos;		
		
		this.terrain3Trans.position = this.terrain1StartPos + this.terrainDiff * 2f;
	}
	
	// Use this for initialization
	void Start () {	
	}
	
	// Update is called once per frame
	void Update () {
		
		float movement = this.terrainMoveSpeed * Time.deltaTime;
		
		this.terrain1Trans.position -= this.terrain1Trans.right.normalized * movement;
		this.terrain2Trans.position -= this.terrain2Trans.right.normalized * movement;
		this.terrain3Trans.position -= this.terrain3Trans.right.normalized * movement;
		
		Vector3 diff1 = this.terrain1Trans.position - this.terrain1StartPos;
		Vector3 diff2 = this.terrain2Trans.position - this.terrain1StartPos;
		Vector3 diff3 = this.terrain3Trans.position - this.terrain1StartPos;
		
		// Only the distance is compared, not the direction, so the wrap fires at 2 × spacing on
		// either side of the start.
		if(diff1.magnitude >= 2f * this.terrainDiff.magnitude) {
			this.terrain1Trans.position = this.terrain2Trans.position - this.terrainDiff;
		}
		if(diff2.magnitude >= 2f * this.terrainDiff.magnitude) {
			this.terrain2Trans.position = this.terrain3Trans.position - this.terrainDiff;
		}
		if(diff3.magnitude >= 2f * this.terrainDiff.magnitude) {
			this.terrain3Trans.position = this.terrain1Trans.position - this.terrainDiff;
		}
	}
}
