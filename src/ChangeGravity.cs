/*
 * Each physics step, averages the ground normals reported by the GroundScanner on each levitator
 * and turns global gravity toward that surface. It only does so while at least one qualifying hit
 * is tagged GravityCurve; otherwise the last gravity is kept.
 */
using UnityEngine;

public class ChangeGravity : MonoBehaviour {
	public GameObject[] _levitators;
	public float _gravity = -9.8f;
	public float _groundDistance = 2;

	private Vector3 newGravity;
	// Use this for initialization
	void Start () {
		newGravity = Physics.gravity;
	}
	
	// Update is called once per frame
	void FixedUpdate () {
		calculateGravity ();
		Physics.gravity = newGravity;
	}

	void calculateGravity(){
		int nHits = 0;
		bool isCurve = false;
		Vector3 temporal = new Vector3 ();

		foreach (GameObject levitator in _levitators) {
			GroundScanner levitatorScan = levitator.GetComponent<GroundScanner> ();
			// A hit counts only if it is within _groundDistance and not tagged Walls.
			if (levitatorScan && levitatorScan.isOverGround () && levitatorScan.getDistance () <= _groundDistance && !levitatorScan.getTag().Equals("Walls")) {
				temporal += levitatorScan.getNormal ();
				nHits++;
				if(levitatorScan.getTag().Equals("GravityCurve")){
					isCurve = true;
				}
			}
		}
		if (isCurve) {
			// nHits is at least 1 whenever isCurve is set. The sum is averaged but not normalised.
			temporal.x = temporal.x / nHits;
			temporal.y = temporal.y / nHits;
			temporal.z = temporal.z / nHits;
			// Two normals of (0,1,0) average to (0,1,0), and times -9.8 give gravity (0,-9.8,0),
			// into the surface.
			newGravity =  temporal * _gravity;
		}
	}
}
