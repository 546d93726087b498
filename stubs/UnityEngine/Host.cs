// Plain stand-in for the Unity engine (the frame loop that hosts the game, and its static services), written for this project's callers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	// Not Unity API: what a host (test or example) calls to run the game.
	public static class Host
	{
		public static float frameTime = 0.1f;
		public static Vector3 mousePosition;
		public static HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
		public static List<string> openedUrls = new List<string>();
		public static List<Exception> exceptions = new List<Exception>();
		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<Object> pendingDestroy = new List<Object>();
		internal static List<Coroutine> coroutines = new List<Coroutine>();
		internal static Dictionary<string, Object> resources = new Dictionary<string, Object>();
		internal static double clock;
		internal static int frameCount;

		/// <summary>
		/// Only Start, Update and LateUpdate are sent, with coroutines stepped between Update and
		/// LateUpdate, whereas Unity also sends messages such as OnEnable, FixedUpdate and OnGUI.
		/// </summary>
		public static void Frame()
		{
			frameCount++;
			clock += frameTime;
			var bs = objects.Where(g => g.activeInHierarchy).SelectMany(g => g.comps).OfType<MonoBehaviour>().ToList();
			foreach (var b in bs)
				if (b.isActiveAndEnabled && !b.started) { b.started = true; Message(b, "Start"); }
			foreach (var b in bs)
				if (b.isActiveAndEnabled && b.started) Message(b, "Update");
			foreach (var c in coroutines.ToArray())
			{
				if (c.done) continue;
				if (c.owner.destroyed || !c.owner.gameObject.activeInHierarchy) c.done = true;
				else if (c.Ready()) c.Step();
			}
			coroutines.RemoveAll(c => c.done);
			foreach (var b in bs)
				if (b.isActiveAndEnabled && b.started) Message(b, "LateUpdate");
			while (pendingDestroy.Count > 0)
			{
				var list = pendingDestroy.ToArray();
				pendingDestroy.Clear();
				foreach (var o in list) DestroyNow(o);
			}
			keysDown.Clear();
		}

		public static void Frames(int n) { for (int i = 0; i < n; i++) Frame(); }

		public static void Reset()
		{
			for (int i = 0; i < 10 && objects.Count > 0; i++)
				foreach (var g in objects.Where(g => g.transform.parent == null).ToArray()) DestroyNow(g);
			foreach (var o in objects.Cast<Object>().Concat(resources.Values).ToArray()) Forget(o);
			objects.Clear(); pendingDestroy.Clear(); coroutines.Clear(); resources.Clear();
			clock = 0; frameCount = 0; frameTime = 0.1f;
			Application.loadedLevelName = "";
			openedUrls.Clear(); exceptions.Clear();
			keysDown.Clear(); mousePosition = Vector3.zero;
			Screen.width = 960; Screen.height = 640;
		}

		// The object (a prefab: taken out of the scene) that Resources.Load(path) returns.
		public static void RegisterResource(string path, Object o)
		{
			resources[path] = o;
			var g = o as GameObject ?? (o as Component)?.gameObject;
			if (g == null) return;
			foreach (var t in g.GetComponentsInChildren<Transform>(true)) objects.Remove(t.gameObject);
			foreach (var c in coroutines) if (c.owner.gameObject.transform.IsChildOf(g.transform)) c.done = true;
		}

		// Marks an object (and its hierarchy) destroyed without messages.
		static void Forget(Object o)
		{
			var g = o as GameObject ?? (o as Component)?.gameObject;
			if (g == null) { o.destroyed = true; return; }
			foreach (var t in g.GetComponentsInChildren<Transform>(true).ToArray())
				foreach (var x in t.gameObject.comps.Cast<Object>().Append(t.gameObject).ToArray()) x.destroyed = true;
		}

		static bool IsChildOf(this Transform t, Transform root) { for (; t != null; t = t.parent) if (t == (object)root) return true; return false; }

		internal static void Report(Exception e)
		{
			if (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
			exceptions.Add(e);
			Console.WriteLine("Exception: " + e);
		}

		static Dictionary<(Type, string, bool), MethodInfo> methods = new Dictionary<(Type, string, bool), MethodInfo>();

		// The most derived method of that name (any visibility) declared by the game or its libraries:
		// no parameter, or, when a value is sent, one parameter (preferred) or none.
		static MethodInfo Find(Type type, string name, bool oneArg)
		{
			if (methods.TryGetValue((type, name, oneArg), out var found)) return found;
			for (var t = type; found == null && t != null && t.Assembly != typeof(Host).Assembly; t = t.BaseType)
				found = t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
					.Where(m => m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= (oneArg ? 1 : 0))
					.OrderByDescending(m => m.GetParameters().Length).FirstOrDefault();
			return methods[(type, name, oneArg)] = found;
		}

		// Calls a message method; one returning IEnumerator runs as a coroutine. Exceptions are logged, as Unity does.
		internal static void Message(Component c, string name, object value = null)
		{
			var m = Find(c.GetType(), name, value != null);
			if (m == null) return;
			try
			{
				var r = m.Invoke(c, m.GetParameters().Length == 1 ? new[] { value } : null);
				if (r is IEnumerator e && c is MonoBehaviour mb) mb.StartCoroutine(e);
			}
			catch (Exception e) { Report(e); }
		}

		internal static void Wake(Component c)
		{
			if (c.destroyed || c.awoken) return;
			c.awoken = true;
			Message(c, "Awake");
		}

		static void Kill(Component c, bool wasActive)
		{
			if (c.awoken && wasActive) Message(c, "OnDestroy");
			c.destroyed = true;
			foreach (var co in coroutines) if (co.owner == (object)c) co.done = true;
		}

		internal static void DestroyNow(Object o)
		{
			if (o.destroyed) return;
			if (o is GameObject g)
			{
				foreach (var child in g.transform.children.ToArray()) DestroyNow(child.gameObject);
				bool act = g.activeInHierarchy;
				foreach (var c in g.comps.ToArray()) Kill(c, act);
				var p = g.transform._parent;
				if (p != null) p.children.Remove(g.transform);
				objects.Remove(g);
				g.destroyed = true;
			}
			else if (o is Transform) Debug.LogError("Destroying the transform component is not permitted.");
			else if (o is Component c)
			{
				Kill(c, c.gameObject.activeInHierarchy);
				c.gameObject.comps.Remove(c);
			}
			else o.destroyed = true;
		}

		internal static Object Clone(Object o, Vector3? position, Quaternion? rotation)
		{
			var src = o as GameObject ?? (o as Component)?.gameObject;
			if (src == null) return o.CloneShallow();
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			var made = new List<GameObject>();
			var root = CloneTree(src, null, map, made).transform;
			root.gameObject.name = src.name + "(Clone)";
			root.localPosition = position ?? src.transform.position;
			root.localRotation = rotation ?? src.transform.rotation;
			foreach (var c in map.Values.OfType<Component>()) Rewrite(c, map);
			objects.AddRange(made);
			foreach (var g in made)
				if (g.activeInHierarchy) foreach (var c in g.comps.ToArray()) Wake(c);
			return (Object)map[o];
		}

		static GameObject CloneTree(GameObject src, Transform parent, Dictionary<object, object> map, List<GameObject> made)
		{
			var g = new GameObject(src.name, true) { activeSelfField = src.activeSelfField };
			map[src] = g;
			made.Add(g);
			foreach (var c in src.comps)
			{
				var k = (Component)c.CloneShallow();
				k.go = g;
				k.awoken = k.started = false;
				g.comps.Add(k);
				map[c] = k;
			}
			var t = g.transform;
			t.children = new List<Transform>();
			t._parent = parent;
			if (parent != null) parent.children.Add(t);
			foreach (var child in src.transform.children) CloneTree(child.gameObject, t, map, made);
			return g;
		}

		// Points the clone's fields (and the elements of its arrays and lists) that name objects of the source hierarchy at their clones.
		static void Rewrite(Component c, Dictionary<object, object> map)
		{
			// Every instance field of the game's own classes, public or private, is remapped here,
			// while Unity's Instantiate copies and remaps only serialized fields.
			for (var t = c.GetType(); t != null && t.Assembly != typeof(Host).Assembly; t = t.BaseType)
				foreach (var f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
				{
					var v = f.GetValue(c);
					if (v == null) continue;
					if (map.TryGetValue(v, out var n)) f.SetValue(c, n);
					else if (v is Array a) f.SetValue(c, Remap((IList)a.Clone(), map));
					else if (v is IList l && v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>))
						f.SetValue(c, Remap((IList)Activator.CreateInstance(v.GetType(), l), map));
				}
		}

		static IList Remap(IList l, Dictionary<object, object> map)
		{
			for (int i = 0; i < l.Count; i++)
				if (l[i] != null && map.TryGetValue(l[i], out var n)) l[i] = n;
			return l;
		}
	}

	public static class Time
	{
		public static float time => (float)Host.clock;
		public static float deltaTime => Host.frameTime;
		/// <summary>
		/// This is always the fixed frame time, while Unity's value is smoothed over recent frames.
		/// </summary>
		public static float smoothDeltaTime => Host.frameTime;
	}

	public enum KeyCode { Escape = 27 }

	public static class Input
	{
		public static Vector3 mousePosition => Host.mousePosition;
		public static bool GetKeyDown(KeyCode key) => Host.keysDown.Contains(key);
	}

	public static class Screen
	{
		/// <summary>
		/// Width and height can be set here by the host, while Unity's Screen.width and
		/// Screen.height are read-only.
		/// </summary>
		public static int width { get; set; } = 960;
		public static int height { get; set; } = 640;
	}

	public static class Debug
	{
		public static void Log(object message) => Console.WriteLine(message);
		public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);
		public static void LogError(object message) => Console.WriteLine("Error: " + message);
	}

	public static class Resources
	{
		// The object the host registered at that path, else a blank placeholder named after it (missing art).
		public static Object Load(string path)
		{
			// Unity returns null for a path with nothing behind it; here the placeholder is
			// registered, so later loads of that path give the same object.
			if (!Host.resources.TryGetValue(path, out var o)) Host.RegisterResource(path, o = new GameObject(path));
			return o;
		}
	}

	public static class Application
	{
		/// <summary>
		/// The host can set this path here, while Unity's persistentDataPath is read-only.
		/// </summary>
		public static string persistentDataPath { get; set; } = System.IO.Path.GetTempPath();
		public static string loadedLevelName { get; internal set; } = "";
		/// <summary>
		/// Only the name is recorded: no scene is loaded and no object is destroyed, unlike Unity.
		/// </summary>
		public static void LoadLevel(string name) => loadedLevelName = name;
		/// <summary>
		/// Only the URL is recorded for the host to check, while Unity opens it.
		/// </summary>
		public static void OpenURL(string url) => Host.openedUrls.Add(url);
	}
}
