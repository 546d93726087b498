// Plain stand-in for the Unity engine (camera, physics, particles, animation, audio, WWW), written for this project's callers.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;

namespace UnityEngine
{
	// An orthographic camera: rect is the normalized viewport, orthographicSize half its height in world units.
	public class Camera : Behaviour
	{
		/// <summary>
		/// Takes the first enabled camera on an active object with no tag check, unlike Unity,
		/// which looks for an enabled camera tagged MainCamera.
		/// </summary>
		public static Camera main => Object.FindObjectsOfType(typeof(Camera)).Cast<Camera>().FirstOrDefault(c => c.enabled);
		public Rect rect = new Rect(0, 0, 1, 1);
		public float orthographicSize = 1f;
		public float nearClipPlane = 0.3f;
		public float aspect => Screen.width * rect.width / (Screen.height * rect.height);

		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			float vx = (p.x / Screen.width - rect.x) / rect.width, vy = (p.y / Screen.height - rect.y) / rect.height;
			var local = new Vector3((vx * 2 - 1) * orthographicSize * aspect, (vy * 2 - 1) * orthographicSize, p.z);
			return transform.position + transform.rotation * local;
		}

		public Ray ScreenPointToRay(Vector3 p) => new Ray(ScreenToWorldPoint(new Vector3(p.x, p.y, nearClipPlane)), transform.rotation * Vector3.forward);
	}

	public static class Physics
	{
		// Hits the nearest enabled BoxCollider of an active object along the ray.
		public static bool Raycast(Ray ray, out RaycastHit hit, float distance = float.PositiveInfinity)
		{
			hit = default(RaycastHit);
			bool found = false;
			foreach (var g in Host.objects.Where(o => o.activeInHierarchy))
				foreach (var b in g.comps.OfType<BoxCollider>())
				{
					if (!b.enabled || b.destroyed) continue;
					var m = g.transform.worldToLocalMatrix;
					// Slab clamps the entry distance at zero, so a ray that starts inside a box
					// hits it at t = 0. Unity's Raycast does not detect colliders that the ray
					// starts inside.
					if (Slab(m.MultiplyPoint(ray.origin) - b.center, m.MultiplyVector(ray.direction), b.size * 0.5f, out float t) && t <= distance)
					{
						distance = t;
						hit = new RaycastHit { point = ray.GetPoint(t), collider = b };
						found = true;
					}
				}
			return found;
		}

		static bool Slab(Vector3 o, Vector3 d, Vector3 h, out float t)
		{
			float min = 0, max = float.PositiveInfinity;
			for (int i = 0; i < 3; i++)
			{
				float oi = i == 0 ? o.x : i == 1 ? o.y : o.z, di = i == 0 ? d.x : i == 1 ? d.y : d.z, hi = Math.Abs(i == 0 ? h.x : i == 1 ? h.y : h.z);
				if (Math.Abs(di) < 1e-12f) { if (Math.Abs(oi) > hi) { t = 0; return false; } continue; }
				float a = (-hi - oi) / di, b = (hi - oi) / di;
				min = Math.Max(min, Math.Min(a, b));
				max = Math.Min(max, Math.Max(a, b));
			}
			t = min;
			return min <= max;
		}
	}

	public class Collider : Behaviour { }

	public class BoxCollider : Collider
	{
		public Vector3 center = Vector3.zero, size = Vector3.one;
	}

	// No particles are simulated: the system keeps its settings and whether it plays.
	public class ParticleSystem : Component
	{
		public bool enableEmission = true;
		public Color startColor = Color.white;
		public bool isPlaying { get; private set; }
		public void Play(bool withChildren = true) { foreach (var p in Systems(withChildren)) p.isPlaying = true; }
		public void Stop(bool withChildren = true) { foreach (var p in Systems(withChildren)) p.isPlaying = false; }
		public void Clear(bool withChildren = true) { }
		IEnumerable<ParticleSystem> Systems(bool withChildren) => withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this };
	}

	// No clips are held: the animation remembers what it was asked to play.
	public class Animation : Behaviour
	{
		public string playing;
		public bool isPlaying => playing != null;
		public bool Play() => Play("default");
		/// <summary>
		/// Returns true for any name. Unity returns false when no clip of that name can be played.
		/// </summary>
		public bool Play(string animation) { playing = animation; return true; }
	}

	public class AudioClip : Object { }

	// Real HTTP, done synchronously in the constructor: the request is done once it returns.
	public class WWW
	{
		static readonly HttpClient client = new HttpClient();
		public byte[] bytes = new byte[0];
		public string error;
		public bool isDone;
		public string text => Encoding.UTF8.GetString(bytes);

		public WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			try
			{
				var req = new HttpRequestMessage(HttpMethod.Post, url) { Content = new ByteArrayContent(postData) };
				req.Content.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
				foreach (var h in headers)
				{
					if (h.Key.StartsWith("Content-", StringComparison.OrdinalIgnoreCase))
					{
						req.Content.Headers.Remove(h.Key);
						req.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
					}
					else req.Headers.TryAddWithoutValidation(h.Key, h.Value);
				}
				using (var res = client.Send(req))
				{
					bytes = res.Content.ReadAsByteArrayAsync().GetAwaiter().GetResult();
					if (!res.IsSuccessStatusCode) error = (int)res.StatusCode + " " + res.ReasonPhrase;
				}
			}
			catch (Exception e) { error = e.Message; }
			isDone = true;
		}
	}
}
