using UnityEngine;

/// <summary>
/// Sits on each levitator of a car and looks for ground straight below it; ChangeGravity reads
/// what it found.
/// </summary>
public class GroundScanner : MonoBehaviour {

	private bool isHit;
	private RaycastHit hit;

	void FixedUpdate () {
		isHit = Physics.Raycast (transform.position, -transform.up, out hit);
	}

	public bool isOverGround(){
		return isHit;
	}

	public float getDistance(){
		return hit.distance;
	}

	public Vector3 getNormal(){
		return hit.normal;
	}

	public string getTag(){
		return hit.transform.tag;
	}
}
