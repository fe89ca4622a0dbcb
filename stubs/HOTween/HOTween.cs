// Replacement for the HOTween tween library: own code, written from the game's calls. Tweens
// float, Vector3 and Color fields and properties in scaled time, with eases, loops, step
// callbacks and sequences; a hidden scene object advances them every frame.
using System;
using System.Collections.Generic;
using System.Reflection;
using Holoville.HOTween.Core;
using UnityEngine;

namespace Holoville.HOTween
{
	/// <summary>
	/// Only seven eases exist here; HOTween itself has many more, such as the sine, cubic and
	/// elastic families.
	/// </summary>
	public enum EaseType { Linear, EaseInQuad, EaseOutQuad, EaseInOutQuad, EaseInBack, EaseOutBack, EaseInOutBack }
	public enum LoopType { Restart, Yoyo }

	public interface IHOTweenComponent
	{
		// Advances by dt; returns the time left over once finished, or a negative number.
		float Advance(float dt);
	}

	public class TweenParms
	{
		internal List<object[]> props = new List<object[]>();
		internal EaseType ease = EaseType.EaseOutQuad;
		internal int loops = 1;
		internal LoopType loopType;
		internal Action<TweenEvent> onStepComplete;

		public TweenParms Prop(string propName, object endVal) { return Prop(propName, endVal, false); }
		public TweenParms Prop(string propName, object endVal, bool isRelative) { props.Add(new object[] { propName, endVal, isRelative }); return this; }
		public TweenParms Ease(EaseType easeType) { ease = easeType; return this; }
		public TweenParms Loops(int count, LoopType type) { loops = count; loopType = type; return this; }
		public TweenParms OnStepComplete(Action function) { onStepComplete = e => function(); return this; }
		public TweenParms OnStepComplete(Action<TweenEvent> function, params object[] funcParms)
		{
			onStepComplete = e => { e.parms = funcParms; function(e); };
			return this;
		}
	}

	public class Tweener : IHOTweenComponent
	{
		object target;
		float duration, elapsed;
		int completedLoops;
		TweenParms parms;
		object[] starts, ends;
		MemberInfo[] members;

		internal Tweener(object target, float duration, TweenParms parms)
		{
			this.target = target;
			this.duration = duration;
			this.parms = parms;
		}

		object Get(MemberInfo member)
		{
			return member is FieldInfo ? ((FieldInfo)member).GetValue(target) : ((PropertyInfo)member).GetValue(target);
		}

		void Set(MemberInfo member, object value)
		{
			if (member is FieldInfo) ((FieldInfo)member).SetValue(target, value); else ((PropertyInfo)member).SetValue(target, value);
		}

		/// <summary>
		/// Only float, Vector3 and Color are interpolated here; any other type fails the Color
		/// cast, while HOTween also tweens types such as int, Vector2 and Quaternion.
		/// </summary>
		static object Lerp(object a, object b, float t)
		{
			if (a is float) return (float)a + ((float)b - (float)a) * t;
			if (a is Vector3) return (Vector3)a + ((Vector3)b - (Vector3)a) * t;
			Color x = (Color)a, y = (Color)b;
			return new Color(x.r + (y.r - x.r) * t, x.g + (y.g - x.g) * t, x.b + (y.b - x.b) * t, x.a + (y.a - x.a) * t);
		}

		static float Ease(EaseType ease, float t)
		{
			const float s = 1.70158f, s2 = s * 1.525f;
			switch (ease) {
			case EaseType.EaseInQuad: return t * t;
			case EaseType.EaseOutQuad: return t * (2 - t);
			case EaseType.EaseInOutQuad: return t < 0.5f ? 2 * t * t : -1 + (4 - 2 * t) * t;
			case EaseType.EaseInBack: return t * t * ((s + 1) * t - s);
			case EaseType.EaseOutBack: t -= 1; return t * t * ((s + 1) * t + s) + 1;
			case EaseType.EaseInOutBack:
				t *= 2;
				if (t < 1) return t * t * ((s2 + 1) * t - s2) / 2;
				t -= 2;
				return (t * t * ((s2 + 1) * t + s2) + 2) / 2;
			default: return t;
			}
		}

		void Apply(float t)
		{
			// Yoyo runs every other loop backwards.
			if (parms.loopType == LoopType.Yoyo && completedLoops % 2 == 1) t = 1 - t;
			for (int i = 0; i < starts.Length; i++) {
				Set(members[i], Lerp(starts[i], ends[i], Ease(parms.ease, t)));
			}
		}

		public float Advance(float dt)
		{
			if (target is UnityEngine.Object && !(UnityEngine.Object)target) return 0;
			if (starts == null) {
				// Start values are read when the tween first runs, so a tween in a sequence starts
				// where the one before it ended.
				starts = new object[parms.props.Count];
				ends = new object[parms.props.Count];
				members = new MemberInfo[parms.props.Count];
				for (int i = 0; i < starts.Length; i++) {
					object[] prop = parms.props[i];
					string name = (string)prop[0];
					members[i] = (MemberInfo)target.GetType().GetField(name, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance) ?? target.GetType().GetProperty(name);
					starts[i] = Get(members[i]);
					ends[i] = (bool)prop[2] ? Add(starts[i], prop[1]) : prop[1];
				}
			}
			elapsed += dt;
			while (elapsed >= duration) {
				Apply(1);
				completedLoops++;
				elapsed -= duration;
				if (parms.onStepComplete != null) parms.onStepComplete(new TweenEvent());
				if (parms.loops >= 0 && completedLoops >= parms.loops) return elapsed;
				if (duration <= 0) return 0;
			}
			Apply(elapsed / duration);
			return -1;
		}

		static object Add(object a, object b)
		{
			if (a is float) return (float)a + (float)b;
			if (a is Vector3) return (Vector3)a + (Vector3)b;
			Color x = (Color)a, y = (Color)b;
			return new Color(x.r + y.r, x.g + y.g, x.b + y.b, x.a + y.a);
		}
	}

	/// <summary>
	/// Carries no settings, and the Sequence constructor ignores it, whereas HOTween's
	/// SequenceParms sets loops and callbacks for the whole sequence.
	/// </summary>
	public class SequenceParms { }

	public class Sequence : IHOTweenComponent
	{
		List<IHOTweenComponent> items = new List<IHOTweenComponent>();

		public Sequence(SequenceParms parms) { }

		public void Append(IHOTweenComponent twMember)
		{
			HOTween.running.Remove(twMember);
			items.Add(twMember);
		}

		public void Play()
		{
			if (!HOTween.running.Contains(this)) HOTween.running.Add(this);
		}

		public float Advance(float dt)
		{
			while (items.Count > 0) {
				dt = items[0].Advance(dt);
				if (dt < 0) return -1;
				items.RemoveAt(0);
			}
			return dt;
		}
	}

	public static class HOTween
	{
		internal static List<IHOTweenComponent> running = new List<IHOTweenComponent>();
		static HOTweenManager manager;

		public static Tweener To(object p_target, float p_duration, TweenParms p_parms)
		{
			if (!manager) {
				// A new scene: tweens of the old one are gone with it.
				running.Clear();
				manager = new GameObject("HOTween").AddComponent<HOTweenManager>();
			}
			Tweener tweener = new Tweener(p_target, p_duration, p_parms);
			running.Add(tweener);
			return tweener;
		}

		public static void Kill() { running.Clear(); }

		internal static void Update(float dt)
		{
			foreach (IHOTweenComponent tween in running.ToArray()) {
				if (running.Contains(tween) && tween.Advance(dt) >= 0) running.Remove(tween);
			}
		}
	}

	public class HOTweenManager : MonoBehaviour
	{
		void Update() { HOTween.Update(Time.deltaTime); }
	}
}

namespace Holoville.HOTween.Core
{
	public class TweenEvent
	{
		public object[] parms;
	}
}
