using UnityEngine;
using System.Collections;

/// <summary>
/// Drives the player car. Parking sends it the touch buttons and the tilt, Checkpoint and Parking
/// switch it on and off, and CarCollision throws it back on a crash.
/// </summary>
public class mouseScript : MonoBehaviour {
	public float power = 12f;
	public float turnSpeed = 90f;

	private bool active = false;
	private Hashtable buttonStates = new Hashtable();
	private float sensorH, sensorV;

	public void setActive(bool isActive)
	{
		active = isActive;
		if (!active) {
			rigidbody.velocity = Vector3.zero;
		}
	}

	public void updateButtonStates(Hashtable states)
	{
		buttonStates = states;
	}

	public void updateSensorsVars(Hashtable states)
	{
		sensorH = (float)states["Horizontal"];
		sensorV = (float)states["Vertical"];
	}

	/// <summary>
	/// 1 bounces the car back off a wall; 0 stops it against a parked car.
	/// </summary>
	public void Crash(double bounce)
	{
		rigidbody.velocity = -rigidbody.velocity * (float)bounce;
	}

	float held(string btnName)
	{
		return (buttonStates[btnName] != null && (int)buttonStates[btnName] > -1) ? 1f : 0f;
	}

	void FixedUpdate () {
		if (!active) {
			return;
		}
		float drive = 0, steer = 0;
		switch (Game.control_type) {
		case Game.gameControlTypes.KEYBOARD:
			drive = Input.GetAxis ("Vertical");
			steer = Input.GetAxis ("Horizontal");
			break;
		case Game.gameControlTypes.BUTTONS:
			drive = held ("btnUp") - held ("btnDown");
			steer = held ("btnRight") - held ("btnLeft");
			break;
		case Game.gameControlTypes.SENSOR:
			steer = sensorH;
			drive = Mathf.Clamp (sensorV + held ("btnUp") - held ("btnDown"), -1f, 1f);
			break;
		}
		rigidbody.AddForce (transform.forward * drive * power);
		transform.Rotate (0, steer * turnSpeed * Time.deltaTime, 0);
	}
}
