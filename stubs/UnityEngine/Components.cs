// Stand-in for the Unity engine: renderers, materials, plain physics (bodies, world-aligned box
// colliders, raycasts) and audio, only the members the game's scripts call. Not Unity's code.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Texture : Object { }
	public class Texture2D : Texture { }
	public class AudioClip : Object { }
	public class ParticleEmitter : Component { public bool emit; }

	public class Material : Object
	{
		Dictionary<string, Color> colors = new Dictionary<string, Color>();
		Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
		Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();

		public Material() { }
		public Material(Material source)
		{
			name = source.name;
			colors = new Dictionary<string, Color>(source.colors);
			textures = new Dictionary<string, Texture>(source.textures);
			offsets = new Dictionary<string, Vector2>(source.offsets);
		}

		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
		public Color GetColor(string propertyName) { Color c; return colors.TryGetValue(propertyName, out c) ? c : Color.white; }
		public void SetColor(string propertyName, Color value) { colors[propertyName] = value; }
		public Texture GetTexture(string propertyName) { Texture t; return textures.TryGetValue(propertyName, out t) ? t : null; }
		public void SetTexture(string propertyName, Texture value) { textures[propertyName] = value; }
		public void SetTextureOffset(string propertyName, Vector2 offset) { offsets[propertyName] = offset; }
	}

	public class Renderer : Behaviour
	{
		public Material material = new Material();
		public Material[] materials { get { return new[] { material }; } }

		internal override void CopyFrom(Component source, Dictionary<Object, Object> map)
		{
			base.CopyFrom(source, map);
			material = new Material(((Renderer)source).material);
		}
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public float mass = 1, drag;
		/// <summary>
		/// Only stored: Host.Step applies no gravity to bodies, unlike Unity, where a body with
		/// useGravity falls.
		/// </summary>
		public bool useGravity = true;
		public void AddForce(Vector3 force) { velocity += force / mass * Time.fixedDeltaTime; }
		public void Sleep() { velocity = Vector3.zero; }
	}

	/// <summary>
	/// Every Collider here is a box with center and size; in Unity those members belong to
	/// BoxCollider, and Collider has neither.
	/// </summary>
	public class Collider : Behaviour
	{
		public Vector3 center, size = Vector3.one;
		public bool isTrigger;

		public Rigidbody attachedRigidbody
		{
			get {
				for (Transform t = transform; t != null; t = t.parent) {
					Rigidbody body = t.GetComponent<Rigidbody>();
					if (body) return body;
				}
				return null;
			}
		}

		// The world-aligned box around the turned box.
		internal void Bounds(out Vector3 min, out Vector3 max)
		{
			// Overlaps and raycasts test this world-aligned box, which is larger than a turned
			// box, where Unity tests the turned shape itself.
			Quaternion q = transform.rotation;
			Vector3 middle = transform.position + q * center, h = size / 2;
			Vector3 a = q * new Vector3(h.x, 0, 0), b = q * new Vector3(0, h.y, 0), c = q * new Vector3(0, 0, h.z);
			Vector3 half = new Vector3(System.Math.Abs(a.x) + System.Math.Abs(b.x) + System.Math.Abs(c.x),
				System.Math.Abs(a.y) + System.Math.Abs(b.y) + System.Math.Abs(c.y),
				System.Math.Abs(a.z) + System.Math.Abs(b.z) + System.Math.Abs(c.z));
			min = middle - half;
			max = middle + half;
		}
	}

	public class WheelCollider : Collider { }

	public struct RaycastHit
	{
		public float distance;
		public Vector3 point, normal;
		public Collider collider;
		public Transform transform { get { return collider ? collider.transform : null; } }
	}

	public static class Physics
	{
		public static Vector3 gravity = new Vector3(0, -9.81f, 0);

		// Hits the nearest enabled box that the ray enters; a box it starts inside is passed over.
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo)
		{
			hitInfo = new RaycastHit();
			Vector3 dir = direction.normalized;
			float best = float.MaxValue;
			foreach (Collider c in Host.Colliders()) {
				Vector3 min, max;
				c.Bounds(out min, out max);
				float enter = float.MinValue, exit = float.MaxValue;
				int axis = -1;
				for (int i = 0; i < 3 && enter <= exit; i++) {
					if (dir[i] == 0) {
						if (origin[i] < min[i] || origin[i] > max[i]) exit = float.MinValue;
						continue;
					}
					float t1 = (min[i] - origin[i]) / dir[i], t2 = (max[i] - origin[i]) / dir[i];
					if (t1 > t2) { float s = t1; t1 = t2; t2 = s; }
					if (t1 > enter) { enter = t1; axis = i; }
					if (t2 < exit) exit = t2;
				}
				if (axis < 0 || enter > exit || enter <= 0 || enter >= best) continue;
				best = enter;
				Vector3 normal = new Vector3(axis == 0 ? -System.Math.Sign(dir.x) : 0, axis == 1 ? -System.Math.Sign(dir.y) : 0, axis == 2 ? -System.Math.Sign(dir.z) : 0);
				hitInfo = new RaycastHit { distance = enter, point = origin + dir * enter, normal = normal, collider = c };
			}
			return hitInfo.collider != null;
		}

		internal static bool Overlap(Collider a, Collider b)
		{
			Vector3 minA, maxA, minB, maxB;
			a.Bounds(out minA, out maxA);
			b.Bounds(out minB, out maxB);
			for (int i = 0; i < 3; i++) {
				if (maxA[i] <= minB[i] || maxB[i] <= minA[i]) return false;
			}
			return true;
		}
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop;
		public float volume = 1;
		AudioClip playing;
		/// <summary>
		/// Stays true until Stop, or until Play runs with no clip, even for a clip that does not
		/// loop; in Unity it turns false once a non-looping clip ends.
		/// </summary>
		public bool isPlaying { get { return (object)playing != null; } }

		public void Play()
		{
			Stop();
			playing = clip;
			if (isPlaying) Host.Report("play " + playing.name);
		}

		public void Stop()
		{
			if (isPlaying) Host.Report("stop " + playing.name);
			playing = null;
		}
	}

	public static class AudioListener
	{
		public static bool pause;
	}
}
