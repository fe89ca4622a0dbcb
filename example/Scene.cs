// The example host's scene: builds in code the objects that the game's scene and Resources hold
// in the engine (there are no scene files here), with the scripts and their inspector values.
using System.Reflection;
using UnityEngine;

public static class Scene
{
	public const int Spots = 102;

	/// <summary>
	/// Places and turns the object relative to its parent, or in the world when parent is null;
	/// only a yaw about the vertical axis is applied.
	/// </summary>
	static GameObject Make(string name, Transform parent, float x, float y, float z, float yaw = 0)
	{
		GameObject o = new GameObject(name);
		o.transform.parent = parent;
		o.transform.localPosition = new Vector3(x, y, z);
		o.transform.localRotation = Quaternion.Euler(0, yaw, 0);
		return o;
	}

	/// <summary>
	/// Adds a box collider centred on the object: width on x, height on y, length on z.
	/// </summary>
	static GameObject Box(GameObject o, float width, float height, float length, bool trigger = false)
	{
		Collider c = o.AddComponent<Collider>();
		c.size = new Vector3(width, height, length);
		c.isTrigger = trigger;
		return o;
	}

	/// <summary>
	/// The renderer goes on a child named model, not on the object itself.
	/// </summary>
	static GameObject WithModel(GameObject o)
	{
		Make("model", o.transform, 0, 0, 0).AddComponent<Renderer>();
		return o;
	}

	public static void Build()
	{
		// Reset comes first, so building again starts from an empty scene with no prefabs, queued
		// input or elapsed time.
		Host.Reset();
		Parking parking = Make("parking", null, 0, 0, 0).AddComponent<Parking>();
		// Every public AudioClip field gets a clip named after the field, so play and stop reports
		// show which field sounded.
		foreach (FieldInfo f in typeof(Parking).GetFields()) {
			if (f.FieldType == typeof(AudioClip)) f.SetValue(parking, new AudioClip { name = f.Name });
		}
		parking._splashScreen.normal.background = Resources.Load<Texture2D>("Sponsor/splash_inicial");
		parking._logoSponsor.normal.background = Resources.Load<Texture2D>("Sponsor/logo_mellerio_peque");
		parking._btApple.normal.background = Resources.Load<Texture2D>("Sponsor/boton_apple");
		parking._btGoogle.normal.background = Resources.Load<Texture2D>("Sponsor/boton_google");
		parking._btQr.normal.background = Resources.Load<Texture2D>("Sponsor/qr_movil");
		parking.qualityTextures = new[] { new Parking.MaterialQuality { material = new Material(), lowQ = new Texture2D { name = "lowQ" }, highQ = new Texture2D { name = "highQ" } } };

		GameObject outside = Make("outsideCameraPosition", null, 0, 40, -90);
		Make("Main Camera", null, 0, 40, -100).AddComponent<CameraFollow>().followTransform = outside.transform;
		Make("targetArrow", null, 0, 0, 0).AddComponent<Renderer>().gameObject.AddComponent<ArrowNextDestiny>();
		WithModel(Box(Make("checkpoint", null, 0, 0, 0), 3, 2, 5, true)).AddComponent<Checkpoint>();

		// Six rows of 17 spots; rows facing the way out (as the car at the door) take forward
		// parking only.
		Transform spots = Make("carpositions", null, 0, 0, 0).transform;
		// Spot i sits in column i % 17 and row i / 17: spot 20 is column 3, row 1, at x = -48 + 18
		// = -30, z = 20, yaw 180; columns run x -48 to 48 and rows z 10 to 60.
		for (int i = 0; i < Spots; i++) Make("position" + i, spots, -48 + 6 * (i % 17), 0.5f, 10 + 10 * (i / 17), i / 17 % 2 * 180);
		Make("carAtDoor", null, 0, 0.5f, -10, 180);
		Make("Puerta", null, 0, 1, -14).AddComponent<Renderer>();
		Make("road1_1", null, 80, 0.5f, -40);
		Make("road1_2", null, -80, 0.5f, -40);
		Make("road2_1", null, -80, 0.5f, -46);
		Make("road2_2", null, 80, 0.5f, -46);

		Transform coins = Make("coinpositions", null, 0, 0, 0).AddComponent<Coins>().transform;
		// Pairs of x, z: eight positions, from coinposition0 at (-30, 0) to coinposition7 at (0,
		// 70).
		float[] coinSpots = { -30, 0, 30, 0, -20, 15, 20, 15, -10, 35, 10, 35, 0, 55, 0, 70 };
		for (int i = 0; i < coinSpots.Length; i += 2) Make("coinposition" + i / 2, coins, coinSpots[i], 0.5f, coinSpots[i + 1]);

		GameObject lamp = Make("lamp", null, 0, 8, 30);
		lamp.tag = "focos";
		Make("Foco1", lamp.transform, -1, 0, 0);
		Make("Foco2", lamp.transform, 1, 0, 0);

		// The floor's top is at y 0 across x -60..60 and z -20..75, and the curve carries it on to
		// z 100; the two south walls span x -60..-4 and 4..60, leaving an opening 8 wide around x
		// 0.
		Box(Make("floor", null, 0, -0.5f, 27.5f), 120, 1, 95);
		Box(Make("curve", null, 0, -0.5f, 87.5f), 120, 1, 25).tag = "GravityCurve";
		Box(Make("wallWest", null, -61, 1, 40), 2, 4, 124).tag = "Walls";
		Box(Make("wallEast", null, 61, 1, 40), 2, 4, 124).tag = "Walls";
		Box(Make("wallNorth", null, 0, 1, 101), 124, 4, 2).tag = "Walls";
		Box(Make("wallSouthWest", null, -32, 1, -21), 56, 4, 2).tag = "Walls";
		Box(Make("wallSouthEast", null, 32, 1, -21), 56, 4, 2).tag = "Walls";

		for (int n = 1; n <= 4; n++) {
			// AddPrefab takes each template out of the scene, so the templates themselves are
			// never active scene objects.
			Host.AddPrefab("Prefabs/Car" + n, Car("Car" + n));
			GameObject parked = WithModel(Box(Make("staticCar" + n, null, 0, 0.5f, 0), 2, 1, 4));
			parked.tag = "staticCar";
			Host.AddPrefab("Prefabs/staticCar" + n, parked);
			Host.AddPrefab("Prefabs/outsideCar" + n, WithModel(Make("outsideCar" + n, null, 0, 0.5f, 0)));
		}
		// By index n - 1: Coin1 is POINTS with value 1000, Coin2 TIME with 10, Coin3 REPAIR with
		// 25.
		CoinColision.coinType[] types = { CoinColision.coinType.POINTS, CoinColision.coinType.TIME, CoinColision.coinType.REPAIR };
		int[] values = { 1000, 10, 25 };
		for (int n = 1; n <= 3; n++) {
			CoinColision coin = Box(Make("Coin" + n, null, 0, 0.5f, 0), 1.5f, 1.5f, 1.5f, true).AddComponent<CoinColision>();
			coin.type = types[n - 1];
			coin.value = values[n - 1];
			Host.AddPrefab("Prefabs/Coin" + n, coin.gameObject);
		}
	}

	static GameObject Car(string name)
	{
		GameObject car = Box(Make(name, null, 0, 0.5f, 0), 2, 1, 4);
		car.AddComponent<Rigidbody>().drag = 1.5f;
		car.AddComponent<mouseScript>();
		ChangeGravity gravity = car.AddComponent<ChangeGravity>();
		gravity._levitators = new GameObject[4];
		for (int k = 0; k < 4; k++) {
			// The levitators sit at the four corners: even k at x -0.9, odd k at x 0.9, k < 2 at z
			// -1.8, so k 3 is at (0.9, 0, 1.8).
			gravity._levitators[k] = Make("levitator" + k, car.transform, k % 2 == 0 ? -0.9f : 0.9f, 0, k < 2 ? -1.8f : 1.8f);
			gravity._levitators[k].AddComponent<GroundScanner>();
		}
		car.AddComponent<ChangeGravity2>();
		// The trigger Body is slightly larger than the car's solid box, and it finds the car's
		// Rigidbody through its parent, so Host.Step never pairs it with the car's own box.
		GameObject body = Box(Make("Body", car.transform, 0, 0, 0), 2.2f, 1.2f, 4.4f, true);
		body.AddComponent<Renderer>();
		body.AddComponent<CarCollision>();
		Make("brokenEngine", car.transform, 0, 0.5f, 1.5f).AddComponent<ParticleEmitter>();
		return car;
	}
}
