// The example host: runs the game's scene on commands read from standard input, one a line, and
// prints what the engine stand-in reports. See README.md for the commands.
using System;
using System.Globalization;
using UnityEngine;

public static class Program
{
	/// <summary>
	/// Adding 0.0 turns a negative zero into positive zero, so it prints 0, not -0; the invariant
	/// culture keeps a dot as the decimal separator.
	/// </summary>
	static string Num(float f) { return (Math.Round(f, 2) + 0.0).ToString("0.##", CultureInfo.InvariantCulture); }
	static string Vec(Vector3 v) { return Num(v.x) + " " + Num(v.y) + " " + Num(v.z); }
	static float F(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

	public static void Main(string[] args)
	{
		Host.Output = Console.WriteLine;
		Scene.Build();
		// Arguments are flag-value pairs; unknown flags and an unpaired last argument are skipped.
		for (int i = 0; i + 1 < args.Length; i += 2) {
			if (args[i] == "--platform") Application.platform = (RuntimePlatform)Enum.Parse(typeof(RuntimePlatform), args[i + 1]);
			if (args[i] == "--seed") UnityEngine.Random.seed = int.Parse(args[i + 1]);
		}
		string line;
		while (!Host.quit && (line = Console.ReadLine()) != null) {
			// Text after '#' is dropped and the null separator splits on any whitespace, so blank
			// and comment-only lines are skipped.
			string[] w = line.Split('#')[0].Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
			if (w.Length == 0) continue;
			switch (w[0]) {
			// Runs round(seconds / 0.02) frames: wait 1 runs 50.
			case "wait": Host.Run(F(w[1])); break;
			// Input is followed by one frame, since Frame uses the queued click, keys and touches
			// and then clears them.
			case "click": Host.Click(F(w[1]), F(w[2])); Host.Frame(); break;
			case "key": Host.KeyUp((KeyCode)Enum.Parse(typeof(KeyCode), w[1])); Host.Frame(); break;
			case "axis": Host.SetAxis(w[1], F(w[2])); break;
			case "tilt": Input.acceleration = new Vector3(F(w[1]), F(w[2]), F(w[3])); break;
			case "touch":
				Host.Touch(int.Parse(w[1]), (TouchPhase)Enum.Parse(typeof(TouchPhase), w[2]), F(w[3]), F(w[4]));
				Host.Frame();
				break;
			case "show":
				foreach (string drawn in Host.Drawn) Console.WriteLine(drawn);
				Console.WriteLine("end");
				break;
			case "where":
				foreach (GameObject o in Host.SceneObjects()) {
					// Prefix match, so where Car also lists clones such as Car1(Clone).
					if (!o.name.StartsWith(w[1])) continue;
					Rigidbody body = o.GetComponent<Rigidbody>();
					Console.WriteLine(o.name + " pos " + Vec(o.transform.position) + " rot " + Vec(o.transform.eulerAngles) + (body ? " vel " + Vec(body.velocity) : ""));
				}
				break;
			default: Console.WriteLine("error unknown command: " + line.Trim()); break;
			}
		}
	}
}
