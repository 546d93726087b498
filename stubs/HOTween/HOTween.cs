// Plain replacement of the HOTween library members this project calls; written from its callers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace Holoville.HOTween
{
	/// <summary>
	/// Only five of HOTween's ease types exist here, and Eased treats any value other than the
	/// first four as EaseInOutSine.
	/// </summary>
	public enum EaseType { EaseInQuad, EaseOutQuad, EaseInOutQuad, EaseOutSine, EaseInOutSine }

	public static class TweenDelegate
	{
		public delegate void TweenCallback();
	}

	public interface IHOTweenComponent { }

	public abstract class ABSTweenComponent : IHOTweenComponent
	{
		public TweenDelegate.TweenCallback onComplete;
		internal float elapsed;
		private bool complete;

		internal abstract float Duration { get; }
		internal abstract void Apply(float time);

		// Shows the state at the given time; true once complete (onComplete runs once).
		internal bool Goto(float time)
		{
			if (complete)
				return true;
			Apply(time);
			if (time < Duration)
				return false;
			complete = true;
			if (onComplete != null)
				onComplete();
			return true;
		}

		public IEnumerator WaitForCompletion()
		{
			while (!complete)
				yield return null;
		}
	}

	/// <summary>
	/// Only properties and an ease are kept, while HOTween's TweenParms also offers options such as
	/// delay, loops and callbacks.
	/// </summary>
	public class TweenParms
	{
		internal List<KeyValuePair<string, object>> props = new List<KeyValuePair<string, object>>();
		internal List<bool> relative = new List<bool>();
		internal EaseType ease = HOTween.defEaseType;

		public TweenParms Prop(string propName, object endValue) { return Prop(propName, endValue, false); }

		public TweenParms Prop(string propName, object endValue, bool isRelative)
		{
			props.Add(new KeyValuePair<string, object>(propName, endValue));
			relative.Add(isRelative);
			return this;
		}

		public TweenParms Ease(EaseType easeType) { ease = easeType; return this; }
	}

	public class Tweener : ABSTweenComponent
	{
		internal object target;
		private float duration;
		private EaseType ease;
		private bool started;
		private readonly List<Prop> props = new List<Prop>();

		private class Prop { public MemberInfo member; public object value, start, end; public bool relative; }

		internal Tweener(object target, float duration, TweenParms parms, bool from)
		{
			this.target = target;
			this.duration = duration;
			ease = parms.ease;
			for (int i = 0; i < parms.props.Count; i++)
			{
				Prop p = new Prop { relative = parms.relative[i], value = parms.props[i].Value };
				Type type = target.GetType();
				const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
				p.member = (MemberInfo)type.GetProperty(parms.props[i].Key, flags) ?? type.GetField(parms.props[i].Key, flags);
				if (Get(p) is float)
					p.value = Convert.ToSingle(p.value);
				props.Add(p);
			}
			if (!from)
				return;
			// From: jump to the given value now and go back to the current one.
			started = true;
			foreach (Prop p in props)
			{
				p.end = Get(p);
				p.start = p.relative ? Mix(p.end, p.value, 1f, 1f) : p.value;
				Set(p, p.start);
			}
		}

		internal override float Duration { get { return duration; } }

		internal override void Apply(float time)
		{
			// A destroyed target is left alone.
			if (target is UnityEngine.Object o && o == null)
				return;
			float t = duration > 0f ? Math.Min(time / duration, 1f) : 1f;
			float k = Eased(ease, t);
			foreach (Prop p in props)
			{
				if (!started)
				{
					p.start = Get(p);
					p.end = p.relative ? Mix(p.start, p.value, 1f, 1f) : p.value;
				}
				Set(p, t >= 1f ? p.end : Mix(p.start, p.end, 1f - k, k));
			}
			started = true;
		}

		private object Get(Prop p)
		{
			PropertyInfo pi = p.member as PropertyInfo;
			return pi != null ? pi.GetValue(target) : ((FieldInfo)p.member).GetValue(target);
		}

		private void Set(Prop p, object v)
		{
			PropertyInfo pi = p.member as PropertyInfo;
			if (pi != null)
				pi.SetValue(target, v);
			else
				((FieldInfo)p.member).SetValue(target, v);
		}

		// a * wa + b * wb for floats, Vector3s and Colors.
		private static object Mix(object a, object b, float wa, float wb)
		{
			if (a is Vector3)
			{
				Vector3 u = (Vector3)a, v = (Vector3)b;
				return new Vector3(u.x * wa + v.x * wb, u.y * wa + v.y * wb, u.z * wa + v.z * wb);
			}
			if (a is Color)
			{
				Color c = (Color)a, d = (Color)b;
				return new Color(c.r * wa + d.r * wb, c.g * wa + d.g * wb, c.b * wa + d.b * wb, c.a * wa + d.a * wb);
			}
			// Any other value type, such as a Vector2 or a Quaternion, which HOTween can tween,
			// fails this cast with an InvalidCastException.
			return (float)a * wa + (float)b * wb;
		}

		private static float Eased(EaseType ease, float t)
		{
			switch (ease)
			{
				case EaseType.EaseInQuad: return t * t;
				case EaseType.EaseOutQuad: return t * (2f - t);
				case EaseType.EaseInOutQuad: return t < 0.5f ? 2f * t * t : 1f - 2f * (1f - t) * (1f - t);
				case EaseType.EaseOutSine: return (float)Math.Sin(t * Math.PI / 2);
				default: return (float)(1 - Math.Cos(t * Math.PI)) / 2f; // EaseInOutSine
			}
		}
	}

	/// <summary>
	/// Only Insert and Play exist here, while HOTween's Sequence also has members such as Append
	/// and Prepend.
	/// </summary>
	public class Sequence : ABSTweenComponent
	{
		private readonly List<KeyValuePair<float, ABSTweenComponent>> items = new List<KeyValuePair<float, ABSTweenComponent>>();

		// The sequence now plays the tween, from the given time on.
		public void Insert(float time, IHOTweenComponent twMember)
		{
			ABSTweenComponent c = (ABSTweenComponent)twMember;
			HOTween.Remove(c);
			items.Add(new KeyValuePair<float, ABSTweenComponent>(time, c));
		}

		public void Play() { HOTween.Add(this); }

		internal override float Duration
		{
			get
			{
				float d = 0f;
				foreach (var item in items)
					d = Math.Max(d, item.Key + item.Value.Duration);
				return d;
			}
		}

		internal override void Apply(float time)
		{
			foreach (var item in items)
				if (time >= item.Key)
					item.Value.Goto(time - item.Key);
		}
	}

	public static class HOTween
	{
		public static EaseType defEaseType = EaseType.EaseOutQuad;
		private static readonly List<ABSTweenComponent> playing = new List<ABSTweenComponent>();
		private static Runner runner;

		public static Tweener To(object target, float duration, string propName, object endValue) { return To(target, duration, propName, endValue, false); }

		public static Tweener To(object target, float duration, string propName, object endValue, bool isRelative)
		{
			return To(target, duration, new TweenParms().Prop(propName, endValue, isRelative));
		}

		public static Tweener To(object target, float duration, TweenParms parms) { return Add(new Tweener(target, duration, parms, false)); }

		public static Tweener From(object target, float duration, string propName, object fromValue) { return From(target, duration, propName, fromValue, false); }

		public static Tweener From(object target, float duration, string propName, object fromValue, bool isRelative)
		{
			return Add(new Tweener(target, duration, new TweenParms().Prop(propName, fromValue, isRelative), true));
		}

		// Stops the playing tweens of that target where they are.
		public static void Kill(object target)
		{
			playing.RemoveAll(c => c is Tweener && ((Tweener)c).target == target);
		}

		internal static T Add<T>(T c) where T : ABSTweenComponent
		{
			// The runner is gone after the host's reset, and so are the objects tweened before it.
			if (runner == null)
			{
				playing.Clear();
				runner = new GameObject("HOTween").AddComponent<Runner>();
			}
			if (!playing.Contains(c))
				playing.Add(c);
			return c;
		}

		internal static void Remove(ABSTweenComponent c) { playing.Remove(c); }

		internal static void Step(float deltaTime)
		{
			foreach (ABSTweenComponent c in playing.ToArray())
			{
				if (!playing.Contains(c))
					continue;
				c.elapsed += deltaTime;
				if (c.Goto(c.elapsed))
					playing.Remove(c);
			}
		}
	}

	// Advances every playing tween each frame.
	internal class Runner : MonoBehaviour
	{
		void Update() { HOTween.Step(Time.deltaTime); }
	}
}
