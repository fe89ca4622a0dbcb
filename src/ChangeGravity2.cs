/*
 * Casts a single ray along current gravity and sets global gravity each physics step from what it
 * hits. Walls restore straight-down gravity, GravityCurve surfaces pull along their negated
 * normal, and anything else keeps the last value.
 */
using UnityEngine;

public class ChangeGravity2 : MonoBehaviour {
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

		RaycastHit hit;
		// The ray follows current gravity, so it looks "down" in whatever frame gravity has turned
		// to.
		bool isHit = Physics.Raycast (transform.position, Physics.gravity, out hit);
		if (isHit && hit.distance <= _groundDistance) {
			if (hit.transform.tag.Equals ("Walls")) {
				newGravity = defaultGravity();
			} else if(hit.transform.tag.Equals("GravityCurve")){
				newGravity = hit.normal * _gravity;
			}
		}
	}

	Vector3 defaultGravity(){
		// Keeps the current strength but points it along world down.
		return Physics.gravity.magnitude * Vector3.down;
	}
}
