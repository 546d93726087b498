// Plain stand-in for the Unity engine (Object, Component, MonoBehaviour, coroutines), written for this project's callers.
using System;
using System.Collections;
using System.Linq;

namespace UnityEngine
{
	public class Object
	{
		internal bool destroyed;
		string _name;
		public virtual string name { get { return _name; } set { _name = value; } }

		public static bool operator ==(Object a, Object b)
		{
			bool an = ReferenceEquals(a, null) || a.destroyed, bn = ReferenceEquals(b, null) || b.destroyed;
			return an || bn ? an && bn : ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) => !(a == b);
		/// <summary>
		/// Compares references only, so a destroyed object does not equal null here. In Unity,
		/// Equals agrees with ==, which counts a destroyed object as null.
		/// </summary>
		public override bool Equals(object o) => base.Equals(o);
		public override int GetHashCode() => base.GetHashCode();
		public override string ToString() => name + " (" + GetType().FullName + ")";
		internal Object CloneShallow() => (Object)MemberwiseClone();

		public static void Destroy(Object o) { if (o != null) Host.pendingDestroy.Add(o); }
		public static T Instantiate<T>(T o) where T : Object => (T)Host.Clone(o, null, null);
		public static Object Instantiate(Object o) => Host.Clone(o, null, null);
		public static Object Instantiate(Object o, Vector3 position, Quaternion rotation) => Host.Clone(o, position, rotation);
		public static Object[] FindObjectsOfType(Type t) => Host.objects.Where(g => g.activeInHierarchy).SelectMany(g => g.comps).Where(c => t.IsInstanceOfType(c) && c != null).ToArray();
		public static Object FindObjectOfType(Type t) => FindObjectsOfType(t).FirstOrDefault();
	}

	public class Component : Object
	{
		internal GameObject go;
		internal bool awoken, started;
		public GameObject gameObject => go;
		public Transform transform => go.transform;
		public override string name { get { return go.name; } set { go.name = value; } }
		public T GetComponent<T>() => go.GetComponent<T>();
		public T[] GetComponents<T>() => go.GetComponents<T>();
		public T GetComponentInChildren<T>() => go.GetComponentInChildren<T>();
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) => go.GetComponentsInChildren<T>(includeInactive);
		public Camera camera => GetComponent<Camera>();
		public Collider collider => GetComponent<Collider>();
		public void SendMessage(string methodName, object value = null) => go.SendMessage(methodName, value);
	}

	public class Behaviour : Component
	{
		public bool enabled { get; set; } = true;
		internal bool isActiveAndEnabled => enabled && !destroyed && go.activeInHierarchy;
	}

	public class MonoBehaviour : Behaviour
	{
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			var c = new Coroutine { owner = this, routine = routine };
			if (!go.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
				c.done = true;
				return c;
			}
			Host.coroutines.Add(c);
			c.Step();
			return c;
		}
	}

	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal bool done;
		Coroutine waiter;
		object wait;
		int waitFrame;
		double waitUntil;

		internal bool Ready()
		{
			if (wait is WaitForSeconds) return Host.clock + 1e-4 >= waitUntil;
			if (wait is Coroutine c) return c.done;
			if (wait is WWW w) return w.isDone;
			return Host.frameCount > waitFrame;
		}

		internal void Step()
		{
			try
			{
				if (!routine.MoveNext()) { Finish(); return; }
			}
			catch (Exception e)
			{
				Host.Report(e);
				Finish();
				return;
			}
			wait = routine.Current;
			waitFrame = Host.frameCount;
			if (wait is WaitForSeconds ws) waitUntil = Host.clock + ws.seconds;
			else if (wait is IEnumerator e) wait = owner.StartCoroutine(e);
			if (wait is Coroutine c && !c.done) c.waiter = this;
		}

		// A coroutine waiting for this one goes on at once, in the same frame.
		void Finish()
		{
			done = true;
			if (waiter != null && !waiter.done && waiter.wait == this) waiter.Step();
		}
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type m_Type0;
		public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
	}

	public sealed class AddComponentMenu : Attribute
	{
		public AddComponentMenu(string menuName) { }
	}
}
