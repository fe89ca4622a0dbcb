/*
 * Moves the camera smoothly toward a point behind and above a followed transform, turning with it.
 * The offsets are applied in the followed object's local axes, so the view stays behind the car
 * even when gravity has turned it sideways.
 */
using UnityEngine;

public class CameraFollow : MonoBehaviour {
	
	public Transform followTransform;
	public Vector3 positionOffset = new Vector3(0, 6, -10);
	public Vector3 lookOffset = new Vector3(0, 1, 0);
	public float moveSpeed = 4;
	public float turnSpeed = 1.2f;
	
	private Vector3 goalPos;
	
	void Start(){
		if(!followTransform){
			// Falls back to the "Body" child of the object tagged Player.
			followTransform = GameObject.FindGameObjectWithTag("Player").transform.FindChild("Body");
		}

		if(!followTransform){
			// With nothing to follow, the component turns itself off.
			enabled = false;
		}
	}
	
	void FixedUpdate(){
		if(!followTransform){
			return;
		}

		goalPos = followTransform.position + followTransform.TransformDirection(positionOffset);
		// The blend factor is the frame time times moveSpeed: 0.02 × 4 = 0.08, so each step closes
		// 8% of the remaining gap.
		transform.position = Vector3.Lerp(transform.position, goalPos, Time.deltaTime * moveSpeed);
		transform.rotation = Quaternion.Lerp(transform.rotation, followTransform.rotation, Time.deltaTime * moveSpeed);
		transform.LookAt (followTransform.position + followTransform.TransformDirection(lookOffset), followTransform.up);
	}
}
