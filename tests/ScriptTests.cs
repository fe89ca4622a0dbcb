/*
 * Drives the scene's scripts through the static Play helpers. Each test starts the scene with
 * Launch or NewGame and then changes one thing: a transform, an input axis, a touch, the tilt, a
 * tag or Physics.gravity. It lets scene time pass with Wait, then checks positions, rotations,
 * colors, coin counts or gravity.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static Play;

// The scripts that driving rests on, each as the scene runs it.
public class ScriptTests
{
	[Fact]
	public void CameraMovesTowardItsTargetAndLooksAtIt()
	{
		Launch();
		Transform cam = Find("Main Camera").transform, target = Find("outsideCameraPosition").transform;
		cam.position = new Vector3(50, 0, 0);
		Wait(0.5f);
		// The goal is the target's position offset 6 up and 10 back. The loose 40-unit bound only
		// asks that the camera has travelled toward it within half a second, not that it has
		// arrived.
		Vector3 goal = target.position + new Vector3(0, 6, -10);
		Assert.True(Vector3.Distance(cam.position, goal) < 40);
		// A dot product above 0.999 keeps the camera's forward within about 2.6 degrees of the
		// direction to a point one unit above the target.
		Assert.True(Vector3.Dot(cam.forward, (target.position + Vector3.up - cam.position).normalized) > 0.999f);
	}

	[Fact]
	public void ArrowRidesAboveThePlayerAndTurnsGreenNearTheSpot()
	{
		NewGame();
		Transform arrow = Find("targetArrow").transform;
		Wait(0.1f);
		Assert.True(Near(Player.position + new Vector3(0, 6.9f, 0), arrow.position));
		Color far = arrow.GetComponent<Renderer>().material.color;
		// Far from the mark the arrow must be bluer than green, and 3 units from Mark on z it must
		// turn greener than blue.
		Assert.True(far.b > far.g);
		Player.position = Mark.transform.position + new Vector3(0, 0, 3);
		Wait(0.1f);
		Color near = arrow.GetComponent<Renderer>().material.color;
		Assert.True(near.g > near.b);
	}

	[Fact]
	public void ChangeGravityFollowsScannersOverGravityCurveOnly()
	{
		NewGame();
		// Turning off ChangeGravity2 leaves ChangeGravity as the only script that sets gravity.
		Player.GetComponent<ChangeGravity2>().enabled = false;
		// The car rolled onto its side, a GravityCurve wall below its wheels.
		Player.rotation = Quaternion.Euler(0, 0, 90);
		GameObject wall = Box("GravityCurve", new Vector3(2, 0.5f, -10), new Vector3(1, 4, 6));
		Wait(0.1f);
		// Rolled 90 degrees about z, the car's local down points along +x, toward the wall, so
		// gravity becomes 9.8 along +x.
		Assert.True(Near(new Vector3(9.8f, 0, 0), Physics.gravity));
		wall.tag = "Untagged";
		Wait(0.1f);
		// Once the wall is untagged, gravity keeps its last value rather than reverting.
		Assert.True(Near(new Vector3(9.8f, 0, 0), Physics.gravity));
	}

	[Fact]
	public void ChangeGravity2TurnsToGravityCurveNormalAndDownOverWalls()
	{
		NewGame();
		Player.GetComponent<ChangeGravity>().enabled = false;
		Player.position = new Vector3(0, 0.5f, 85);
		Physics.gravity = new Vector3(-6, -6, 0);
		Wait(0.1f);
		Assert.True(Near(new Vector3(0, -9.8f, 0), Physics.gravity));
		Player.position = new Vector3(58.5f, 2, 40);
		Physics.gravity = new Vector3(6, 0, 0);
		Wait(0.1f);
		// Gravity of 6 along +x turns straight down at this spot and keeps its magnitude of 6.
		Assert.True(Near(new Vector3(0, -6, 0), Physics.gravity));
	}

	[Fact]
	public void CoinsNeverExceedSixAndDeleteCoinFreesThePlace()
	{
		Launch();
		Coins coins = Find("coinpositions").GetComponent<Coins>();
		coins.GenerateCoins(10);
		GameObject[] made = CoinsMade();
		Assert.Equal(6, made.Length);
		// Freeing one place and asking for ten again brings the count back to six, not seven.
		coins.DeleteCoin(made[0].transform);
		Wait(0.02f);
		coins.GenerateCoins(10);
		Assert.Equal(6, CoinsMade().Length);
	}

	[Fact]
	public void KeyboardDrivesAndTurnsTheCar()
	{
		NewGame();
		Vector3 start = Player.position;
		Host.SetAxis("Vertical", 1);
		Host.SetAxis("Horizontal", 1);
		Wait(0.5f);
		Assert.True(Player.position.z < start.z - 0.5f);
		// Full forward moves the car toward -z, and full right steering carries its yaw past 200
		// degrees.
		Assert.True(Player.eulerAngles.y > 200);
	}

	[Fact]
	public void TouchButtonsDriveAndSteer()
	{
		NewGame(RuntimePlatform.Android, 335);
		Vector3 start = Player.position;
		// Touch id 0 held at one screen point drives the car. Ending it and pressing id 1 at
		// another point steers it.
		Touch(0, TouchPhase.Began, 76, 150);
		Wait(0.5f);
		Assert.True(Player.position.z < start.z - 0.5f);
		Touch(0, TouchPhase.Ended, 76, 150);
		Touch(1, TouchPhase.Began, 775, 57);
		Wait(0.5f);
		Assert.True(Player.eulerAngles.y > 200);
	}

	[Fact]
	public void TiltSteersAndDrivesWithTheSensor()
	{
		NewGame(RuntimePlatform.Android, 515);
		Vector3 start = Player.position;
		// A single tilt both drives the car and steers it the other way, leaving yaw below 160.
		Input.acceleration = new Vector3(-0.4f, 0.2f, 0);
		Wait(0.5f);
		Assert.True(Player.position.z < start.z - 0.2f);
		Assert.True(Player.eulerAngles.y < 160);
	}

	[Fact]
	public void DeactivatedCarHaltsAndIgnoresInput()
	{
		NewGame();
		Host.SetAxis("Vertical", 1);
		Wait(0.3f);
		// With the Vertical axis still held at 1, setActive false keeps the car in place, and
		// setActive true lets it move again.
		Player.SendMessage("setActive", false);
		Vector3 stopped = Player.position;
		Wait(0.3f);
		Assert.True(Near(stopped, Player.position));
		Player.SendMessage("setActive", true);
		Wait(0.3f);
		Assert.False(Near(stopped, Player.position));
	}
}
