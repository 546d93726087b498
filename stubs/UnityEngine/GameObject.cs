// Plain stand-in for the Unity engine (GameObject), written for this project's callers.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal List<Component> comps = new List<Component>();
		internal bool activeSelfField = true;

		public GameObject(string name)
		{
			this.name = name;
			Host.objects.Add(this);
			AddComponent<Transform>();
		}
		internal GameObject(string name, bool blank) { this.name = name; }

		public Transform transform => (Transform)comps[0];
		public GameObject gameObject => this;
		public bool activeSelf => activeSelfField;
		public bool activeInHierarchy { get { var p = transform.parent; return activeSelfField && (p == null || p.gameObject.activeInHierarchy); } }
		public bool active { get { return activeInHierarchy; } set { SetActive(value); } }

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
		public Component AddComponent(Type t)
		{
			foreach (RequireComponent r in t.GetCustomAttributes(typeof(RequireComponent), true))
				if (GetComponent(r.m_Type0) == null) AddComponent(r.m_Type0);
			var c = (Component)Activator.CreateInstance(t, true);
			c.go = this;
			comps.Add(c);
			if (activeInHierarchy) Host.Wake(c);
			return c;
		}

		public Component GetComponent(Type t) => comps.FirstOrDefault(c => t.IsInstanceOfType(c) && !c.destroyed);
		public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
		public T[] GetComponents<T>() => comps.Where(c => c is T && !c.destroyed).Cast<T>().ToArray();
		public T GetComponentInChildren<T>() => GetComponentsInChildren<T>(false).FirstOrDefault();
		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			var list = new List<T>();
			Collect(this, includeInactive, list);
			return list.ToArray();
		}
		static void Collect<T>(GameObject g, bool includeInactive, List<T> list)
		{
			if (!includeInactive && !g.activeInHierarchy) return;
			list.AddRange(g.GetComponents<T>());
			foreach (var child in g.transform.children) Collect(child.gameObject, includeInactive, list);
		}

		/// <summary>
		/// No OnEnable or OnDisable is sent, unlike Unity; switching on only wakes components that
		/// were never awoken, and switching off ends the coroutines of objects no longer active.
		/// </summary>
		public void SetActive(bool value)
		{
			if (activeSelfField == value) return;
			activeSelfField = value;
			// Before this, nothing below was active; an Awake may deactivate what comes after it.
			if (value) foreach (var t in GetComponentsInChildren<Transform>()) { if (t.gameObject.activeInHierarchy) foreach (var c in t.gameObject.comps.ToArray()) Host.Wake(c); }
			else foreach (var c in Host.coroutines) if (!c.owner.gameObject.activeInHierarchy) c.done = true;
		}

		public void SetActiveRecursively(bool state)
		{
			foreach (var t in GetComponentsInChildren<Transform>(true)) t.gameObject.SetActive(state);
		}

		/// <summary>
		/// A method name that no component answers is silently ignored, where Unity's default
		/// RequireReceiver option logs an error.
		/// </summary>
		public void SendMessage(string methodName, object value = null)
		{
			if (!activeInHierarchy) return;
			foreach (var c in comps.ToArray())
				if (c is MonoBehaviour && !c.destroyed) Host.Message(c, methodName, value);
		}
	}
}
