/*
 * Points and tints an arrow that rides above the player car toward a target transform. The car is
 * set by UpdatePlayer, the target by UpdateTarget, and calculateNewDistance fixes the reference
 * distance for the colour.
 */
using UnityEngine;

public class ArrowNextDestiny : MonoBehaviour {

	Transform target;
	public Transform player;
	float initialDist;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {

		if (target != null) {
			// porcentaje is 2 at the reference distance, giving colour (0,0,2); halfway it is 1,
			// giving (0,1,1); at the target it is 0, giving (0,2,0).
			float porcentaje = (2 * Vector3.Distance (transform.position, target.transform.position)) / initialDist;
			renderer.material.color = new Color (0, 2 - porcentaje, porcentaje);
			transform.LookAt (target.position, player.transform.FindChild ("Body").up);
			transform.Rotate (75, 180, 180);
		}
	}

	public void UpdateTarget(Transform newTarget)
	{
		target = newTarget;
	}
	public void UpdatePlayer(Transform newPlayer)
	{
		player = newPlayer;
		if(player != null)
		{
			// Parenting makes the arrow travel with the car, 6.9 units up in the car's local
			// space.
			transform.parent = player;
			transform.localPosition = new Vector3 (0, 6.9f, 0);
		}
	}
	public void calculateNewDistance()
	{
		// Reads target, so UpdateTarget must be called first.
		initialDist = Vector3.Distance (transform.position, target.transform.position);
	}
}
