using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Runs the game in the example's scene, as the example does, and clicks the game's own buttons.
static class Play
{
	public static List<string> Out = new List<string>();
	public static bool Desktop = true;

	public static void Launch(RuntimePlatform platform = RuntimePlatform.WindowsPlayer)
	{
		// The game's static state as a fresh start of the program has it.
		Game.carlife = 100; Game.time = 135; Game.score = 0; Game.isTimeOn = false;
		Game.useLights = Game.useAnimation = Game.useMusic = true;
		Game.control_type = Game.gameControlTypes.KEYBOARD;
		Out.Clear();
		Host.Output = Out.Add;
		Scene.Build();
		Application.platform = platform;
		Desktop = platform == RuntimePlatform.WindowsPlayer;
		Random.seed = 7;
		Wait(0.04f);
	}

	public static void Menu(RuntimePlatform platform = RuntimePlatform.WindowsPlayer) { Launch(platform); Wait(4.2f); }

	// Play, then (on the phones after choosing buttons or the sensor at x) Start.
	public static void NewGame(RuntimePlatform platform = RuntimePlatform.WindowsPlayer, float control = 335)
	{
		Menu(platform);
		Click(400, 220);
		if (Desktop) Click(400, 300); else { Click(control, 310); Click(400, 425); }
	}

	public static void Wait(float seconds) { Host.Run(seconds); }
	public static void Click(float x, float y) { Host.Click(x, y); Host.Frame(); }
	public static void Escape() { Host.KeyUp(KeyCode.Escape); Host.Frame(); }
	public static void Touch(int id, TouchPhase phase, float x, float y) { Host.Touch(id, phase, x, y); Host.Frame(); }
	public static bool Drew(string prefix) { return Host.Drawn.Any(d => d.StartsWith(prefix)); }
	public static bool Said(string line) { return Out.Contains(line); }
	public static bool Near(Vector3 a, Vector3 b) { return Vector3.Distance(a, b) < 0.01f; }
	public static GameObject Find(string name) { return GameObject.Find(name); }
	public static int Count(string prefix) { return Host.SceneObjects().Count(o => o.name.StartsWith(prefix)); }
	public static GameObject[] CoinsMade() { return Host.SceneObjects().Where(o => o.name.StartsWith("coin") && o.name.Contains("_")).ToArray(); }

	// A box collider with a tag, for the car to scan or run into.
	public static GameObject Box(string tag, Vector3 at, Vector3 size)
	{
		GameObject o = new GameObject(tag) { tag = tag };
		o.transform.position = at;
		o.AddComponent<Collider>().size = size;
		return o;
	}

	public static Parking Lot { get { return Find("parking").GetComponent<Parking>(); } }
	public static Checkpoint Mark { get { return Find("checkpoint").GetComponent<Checkpoint>(); } }
	public static Transform Player { get { return Find("Main Camera").GetComponent<CameraFollow>().followTransform; } }

	// Puts the player car on the marked spot, turned by angle from it, moving at speed.
	public static void Park(float angle, float speed = 0, float off = 0)
	{
		Transform spot = Mark.transform;
		Player.rotation = spot.rotation * Quaternion.Euler(0, -angle, 0);
		Player.position = spot.position + spot.TransformDirection(new Vector3(off, 0, 0));
		Player.GetComponent<Rigidbody>().velocity = Player.forward * speed;
		Host.Frame();
		Host.Frame();
	}
}
