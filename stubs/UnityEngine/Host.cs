// Stand-in for the Unity engine: the player loop and the host's part of it. The host (the
// example, the tests) lays out objects, registers prefab templates, queues input, runs frames
// and reads what was drawn and reported. Not Unity's code.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;

namespace UnityEngine
{
	public static class Host
	{
		public const float FrameTime = 0.02f;
		public static Action<string> Output;
		public static string ResourcesPath = System.IO.Path.Combine(AppContext.BaseDirectory, "Resources");
		public static List<string> Drawn = new List<string>();
		public static bool quit;

		internal static List<GameObject> objects = new List<GameObject>();
		internal static Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
		internal static List<Object> pendingDestroy = new List<Object>();
		internal static List<KeyValuePair<float, Action>> invokes = new List<KeyValuePair<float, Action>>();
		internal static bool repaint;
		internal static Vector2? click;
		static HashSet<Tuple<Collider, Collider>> touching = new HashSet<Tuple<Collider, Collider>>();
		static List<string> drawing = new List<string>();
		const BindingFlags Members = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;

		public static void Reset()
		{
			foreach (GameObject o in objects.ToArray()) DestroyNow(o);
			prefabs.Clear();
			pendingDestroy.Clear();
			invokes.Clear();
			touching.Clear();
			Drawn.Clear();
			Input.keysUp.Clear();
			Input.touches.Clear();
			Input.axes.Clear();
			Input.acceleration = Vector3.zero;
			click = null;
			quit = false;
			Time.time = 0;
			Time.timeScale = 1;
			Physics.gravity = new Vector3(0, -9.81f, 0);
			AudioListener.pause = false;
		}

		public static void Report(string line) { if (Output != null) Output(line); }
		internal static void Error(string text) { Report("error " + text); }

		// Takes a finished hierarchy out of the scene as the template that Resources.Load(path) gives.
		public static void AddPrefab(string path, GameObject template)
		{
			foreach (Transform t in template.transform.GetComponentsInChildren<Transform>()) objects.Remove(t.gameObject);
			prefabs[path] = template;
		}

		public static List<GameObject> SceneObjects() { return objects.FindAll(o => o.activeInHierarchy); }
		public static void Click(float x, float y) { click = new Vector2(x, y); }
		public static void KeyUp(KeyCode key) { Input.keysUp.Add(key); }
		public static void SetAxis(string name, float value) { Input.axes[name] = value; }
		public static void Touch(int fingerId, TouchPhase phase, float x, float y)
		{
			Input.touches.Add(new Touch { fingerId = fingerId, phase = phase, position = new Vector2(x, y) });
		}

		public static void Run(float seconds)
		{
			for (int i = (int)Math.Round(seconds / FrameTime); i > 0 && !quit; i--) Frame();
		}

		public static void Frame()
		{
			Time.deltaTime = FrameTime * Time.timeScale;
			Time.time += Time.deltaTime;
			// FixedUpdate and the physics step run exactly once per frame, with the frame's scaled
			// time; Unity runs them on its own fixed timestep, zero or more times per frame.
			if (Time.timeScale > 0) {
				Call("FixedUpdate");
				Step(Time.deltaTime);
			}
			Call("Update");
			foreach (var due in invokes.FindAll(i => i.Key <= Time.time)) {
				invokes.Remove(due);
				due.Value();
			}
			// OnGUI runs once for a queued click and once to draw; Unity also sends a Layout event
			// ahead of each.
			if (click.HasValue) {
				repaint = false;
				Call("OnGUI");
				click = null;
			}
			repaint = true;
			drawing.Clear();
			Call("OnGUI");
			repaint = false;
			Drawn = new List<string>(drawing);
			foreach (Object o in pendingDestroy.ToArray()) DestroyNow(o);
			pendingDestroy.Clear();
			Input.keysUp.Clear();
			Input.touches.Clear();
		}

		internal static void Draw(string what, Rect r, string after)
		{
			drawing.Add(string.Format(CultureInfo.InvariantCulture, "{0} {1:0.##} {2:0.##} {3:0.##} {4:0.##}{5}", what, r.x, r.y, r.width, r.height, after));
		}

		// The components of type T on the active scene objects, in scene order.
		static List<T> SceneComponents<T>() where T : Component
		{
			List<T> found = new List<T>();
			foreach (GameObject o in SceneObjects()) {
				foreach (Component c in o.components) {
					if (c is T) found.Add((T)c);
				}
			}
			return found;
		}

		static void Call(string message)
		{
			foreach (MonoBehaviour script in SceneComponents<MonoBehaviour>()) {
				// Enabled is read again after Start, which may switch the script off.
				if (script && script.enabled && script.gameObject.activeInHierarchy && Started(script) && script.enabled) {
					Invoke(script, FindMethod(script, message, null), null);
				}
			}
		}

		// A script's Start runs before its first frame message or trigger message.
		static bool Started(MonoBehaviour script)
		{
			if (!script.started) {
				script.started = true;
				Invoke(script, FindMethod(script, "Start", null), null);
			}
			return script;
		}

		static MethodInfo FindMethod(MonoBehaviour script, string name, object value)
		{
			MethodInfo found = null;
			for (Type t = script.GetType(); t != typeof(MonoBehaviour) && found == null; t = t.BaseType) {
				foreach (MethodInfo m in t.GetMethods(Members | BindingFlags.DeclaredOnly)) {
					if (m.Name == name && m.GetParameters().Length <= 1 && (found == null || m.GetParameters().Length == (value == null ? 0 : 1))) found = m;
				}
			}
			return found;
		}

		static void Invoke(MonoBehaviour script, MethodInfo method, object value)
		{
			if (method == null) return;
			try {
				method.Invoke(script, method.GetParameters().Length == 0 ? null : new[] { value });
			} catch (TargetInvocationException e) {
				Error(script.GetType().Name + "." + method.Name + ": " + e.InnerException.GetType().Name + ": " + e.InnerException.Message);
			}
		}

		// Calls the method on every script of the object; false when none has it.
		internal static bool Send(GameObject target, string name, object value)
		{
			bool received = false;
			foreach (Component c in target.components.ToArray()) {
				MonoBehaviour script = c as MonoBehaviour;
				MethodInfo method = script ? FindMethod(script, name, value) : null;
				if (method != null) {
					received = true;
					Invoke(script, method, value);
				}
			}
			return received;
		}

		internal static void Send(MonoBehaviour script, string name)
		{
			if (script) Invoke(script, FindMethod(script, name, null), null);
		}

		internal static List<Collider> Colliders() { return SceneComponents<Collider>().FindAll(c => c.enabled); }

		// Moves the bodies, then sends trigger messages for each pair where one side is a trigger
		// and one side has a body.
		static void Step(float dt)
		{
			// Bodies move by velocity alone: solid colliders neither stop nor push them, and no
			// OnCollision message is sent, unlike Unity's collision response.
			foreach (GameObject o in SceneObjects()) {
				Rigidbody body = o.GetComponent<Rigidbody>();
				if (body == null) continue;
				body.velocity *= Mathf.Clamp01(1 - body.drag * dt);
				o.transform.position += body.velocity * dt;
			}
			List<Collider> colliders = Colliders();
			List<Rigidbody> bodies = colliders.ConvertAll(c => c.attachedRigidbody);
			HashSet<Tuple<Collider, Collider>> now = new HashSet<Tuple<Collider, Collider>>();
			for (int i = 0; i < colliders.Count; i++) {
				for (int j = i + 1; j < colliders.Count; j++) {
					Collider a = colliders[i], b = colliders[j];
					if ((object)bodies[i] == (object)bodies[j] || (!a.isTrigger && !b.isTrigger) || !Physics.Overlap(a, b)) continue;
					Tuple<Collider, Collider> pair = Tuple.Create(a, b);
					now.Add(pair);
					string message = touching.Contains(pair) ? "OnTriggerStay" : "OnTriggerEnter";
					SendTrigger(a, b, message);
					SendTrigger(b, a, message);
				}
			}
			// A pair that stops overlapping simply drops out; no OnTriggerExit is sent, as Unity
			// would send.
			touching = now;
		}

		static void SendTrigger(Collider self, Collider other, string message)
		{
			if (!self || !other || !self.enabled) return;
			foreach (Component c in self.gameObject.components.ToArray()) {
				MonoBehaviour script = c as MonoBehaviour;
				if (script && Started(script)) Invoke(script, FindMethod(script, message, other), other);
			}
		}

		internal static void InitSerializedFields(Component c)
		{
			// As the inspector gives them: serializable classes and arrays start non-null.
			foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance)) {
				if (f.GetValue(c) != null) continue;
				if (f.FieldType.IsArray) {
					f.SetValue(c, Array.CreateInstance(f.FieldType.GetElementType(), 0));
				} else if (f.FieldType.IsDefined(typeof(SerializableAttribute), false) && !typeof(Object).IsAssignableFrom(f.FieldType) && f.FieldType.GetConstructor(Type.EmptyTypes) != null) {
					f.SetValue(c, Activator.CreateInstance(f.FieldType));
				}
			}
		}

		internal static GameObject Clone(GameObject original)
		{
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject copy = CloneTree(original, null, map);
			foreach (var pair in map) {
				if (pair.Key is Component) ((Component)pair.Value).CopyFrom((Component)pair.Key, map);
			}
			copy.name = original.name + "(Clone)";
			return copy;
		}

		static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
		{
			GameObject copy = new GameObject(source.name) { tag = source.tag, activeSelf = source.activeSelf };
			map[source] = copy;
			copy.transform.SetParentKeepLocal(parent);
			foreach (Component c in source.components) {
				map[c] = c is Transform ? copy.transform : copy.AddComponent(c.GetType());
			}
			foreach (Transform child in source.transform.children) CloneTree(child.gameObject, copy.transform, map);
			return copy;
		}

		/// <summary>
		/// No OnDisable or OnDestroy message reaches the scripts here, unlike Unity.
		/// </summary>
		internal static void DestroyNow(Object obj)
		{
			if (!obj) return;
			GameObject go = obj as GameObject;
			if (go == null) {
				Component c = (Component)obj;
				c.gameObject.components.Remove(c);
				c.destroyed = true;
				return;
			}
			foreach (Transform child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
			go.transform.SetParentKeepLocal(null);
			foreach (Component c in go.components) c.destroyed = true;
			objects.Remove(go);
			go.destroyed = true;
		}
	}
}
