// Stand-in for the Unity engine: objects, components and the transform hierarchy, only the
// members the game's scripts call. Not Unity's code; the host (Host.cs) runs its frames.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		internal bool destroyed;
		public virtual string name { get; set; }

		static bool Alive(Object o) { return (object)o != null && !o.destroyed; }
		public static implicit operator bool(Object o) { return Alive(o); }
		public static bool operator ==(Object a, Object b) { return Alive(a) || Alive(b) ? (object)a == (object)b : true; }
		public static bool operator !=(Object a, Object b) { return !(a == b); }

		/// <summary>
		/// Only a GameObject can be cloned in this stub: passing a component throws
		/// InvalidCastException, while Unity's Instantiate clones the component's whole object and
		/// returns the copied component.
		/// </summary>
		public static Object Instantiate(Object original) { return Host.Clone((GameObject)original); }
		public static void Destroy(Object obj) { Host.pendingDestroy.Add(obj); }
		public static void DestroyImmediate(Object obj) { Host.DestroyNow(obj); }
	}

	public sealed class GameObject : Object
	{
		internal List<Component> components = new List<Component>();
		public bool activeSelf { get; internal set; }
		public string tag = "Untagged";
		public Transform transform { get; private set; }

		public GameObject(string name)
		{
			this.name = name;
			activeSelf = true;
			transform = (Transform)AddComponent(typeof(Transform));
			Host.objects.Add(this);
		}

		internal bool activeInHierarchy { get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public void SetActive(bool value) { activeSelf = value; }

		public static GameObject Find(string name)
		{
			// Matches the exact name only, while Unity's GameObject.Find also accepts a path such
			// as parent/child, which this stub treats as a plain name.
			return Host.objects.Find(o => o.name == name && o.activeInHierarchy);
		}
		/// <summary>
		/// A tag that is not defined gives an empty array here, and null from FindGameObjectWithTag
		/// below, unlike Unity, which throws a UnityException for an undefined tag.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			return Host.objects.FindAll(o => o.tag == tag && o.activeInHierarchy).ToArray();
		}
		public static GameObject FindGameObjectWithTag(string tag)
		{
			return Host.objects.Find(o => o.tag == tag && o.activeInHierarchy);
		}

		public T GetComponent<T>() where T : Component
		{
			foreach (Component c in components) {
				if (c is T) return (T)c;
			}
			return null;
		}
		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		internal Component AddComponent(Type type)
		{
			Component c = (Component)Activator.CreateInstance(type, true);
			c.gameObject = this;
			Host.InitSerializedFields(c);
			components.Add(c);
			return c;
		}

		public void SendMessage(string methodName, object value = null)
		{
			if (!Host.Send(this, methodName, value)) {
				Host.Error("SendMessage " + methodName + " has no receiver!");
			}
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
		public string tag { get { return gameObject.tag; } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public ParticleEmitter particleEmitter { get { return GetComponent<ParticleEmitter>(); } }

		public T GetComponent<T>() where T : Component { return gameObject.GetComponent<T>(); }
		public void SendMessage(string methodName, object value = null) { gameObject.SendMessage(methodName, value); }

		public T[] GetComponentsInChildren<T>() where T : Component
		{
			List<T> found = new List<T>();
			foreach (Component c in gameObject.components) {
				if (c is T) found.Add((T)c);
			}
			foreach (Transform child in transform.children) {
				if (child.gameObject.activeSelf) found.AddRange(child.GetComponentsInChildren<T>());
			}
			return found.ToArray();
		}

		// Copies what the inspector would keep: public fields, references into the cloned
		// hierarchy pointed at their copies.
		internal virtual void CopyFrom(Component source, Dictionary<Object, Object> map)
		{
			// Copies every public instance field, including ones marked NonSerialized, and no
			// private ones, while Unity's Instantiate skips NonSerialized fields and also copies
			// private fields marked SerializeField.
			foreach (var field in GetType().GetFields(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance)) {
				object value = field.GetValue(source);
				Object copy;
				if (value is Object && map.TryGetValue((Object)value, out copy)) {
					value = copy;
				} else if (value is Object[]) {
					Array array = (Array)((Array)value).Clone();
					for (int i = 0; i < array.Length; i++) {
						Object item = (Object)array.GetValue(i);
						if ((object)item != null && map.TryGetValue(item, out copy)) array.SetValue(copy, i);
					}
					value = array;
				}
				field.SetValue(this, value);
			}
		}
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool started;

		public void Invoke(string methodName, float time)
		{
			Host.invokes.Add(new KeyValuePair<float, Action>(Time.time + time, () => Host.Send(this, methodName)));
		}
	}

	public enum Space { World, Self }

	public class Transform : Component
	{
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		Transform parentTransform;
		internal List<Transform> children = new List<Transform>();

		bool hasParent { get { return (object)parentTransform != null; } }

		public Transform parent
		{
			get { return parentTransform; }
			set {
				Vector3 worldPosition = position;
				Quaternion worldRotation = rotation;
				SetParentKeepLocal(value);
				position = worldPosition;
				rotation = worldRotation;
			}
		}

		internal void SetParentKeepLocal(Transform value)
		{
			if (hasParent) parentTransform.children.Remove(this);
			parentTransform = value;
			if (hasParent) parentTransform.children.Add(this);
		}

		public Vector3 position
		{
			get { return hasParent ? parentTransform.position + parentTransform.rotation * localPosition : localPosition; }
			set { localPosition = hasParent ? Quaternion.Inverse(parentTransform.rotation) * (value - parentTransform.position) : value; }
		}

		public Quaternion rotation
		{
			get { return hasParent ? parentTransform.rotation * localRotation : localRotation; }
			set { localRotation = hasParent ? Quaternion.Inverse(parentTransform.rotation) * value : value; }
		}

		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		public Vector3 up { get { return rotation * Vector3.up; } }
		public Vector3 forward { get { return rotation * Vector3.forward; } }
		public Transform root { get { return hasParent ? parentTransform.root : this; } }
		public int childCount { get { return children.Count; } }
		public Transform GetChild(int index) { return children[index]; }
		public Transform FindChild(string name) { return children.Find(c => c.name == name); }
		public Vector3 TransformDirection(Vector3 direction) { return rotation * direction; }
		public Vector3 InverseTransformDirection(Vector3 direction) { return Quaternion.Inverse(rotation) * direction; }

		public void LookAt(Vector3 worldPosition, Vector3 worldUp)
		{
			Vector3 direction = worldPosition - position;
			if (direction.sqrMagnitude > 0) rotation = Quaternion.LookRotation(direction, worldUp);
		}

		public void Rotate(float xAngle, float yAngle, float zAngle) { rotation = rotation * Quaternion.Euler(xAngle, yAngle, zAngle); }
		public void Rotate(Vector3 eulerAngles) { Rotate(eulerAngles.x, eulerAngles.y, eulerAngles.z); }

		public void RotateAround(Vector3 point, Vector3 axis, float angle)
		{
			Quaternion turn = Quaternion.AngleAxis(angle, axis);
			position = point + turn * (position - point);
			rotation = turn * rotation;
		}

		public void Translate(Vector3 translation, Space relativeTo) { position += relativeTo == Space.Self ? rotation * translation : translation; }
		public void Translate(float x, float y, float z) { Translate(new Vector3(x, y, z), Space.Self); }
	}
}
