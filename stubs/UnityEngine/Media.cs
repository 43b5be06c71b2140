// Stand-in for the Unity engine's cameras, renderers, animation, particles, audio, textures and 2D
// physics. Nothing is drawn or heard: each keeps the state the scripts set and read, and clips and
// particle systems count as playing for their length (1 s unless set) after Play.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public static Camera main
		{
			get
			{
				// Only the object's activity and tag are checked, not the camera's enabled flag;
				// Unity returns the first enabled camera tagged MainCamera.
				foreach (Camera c in Engine.FindAll<Camera>())
					if (c.gameObject.activeInHierarchy && c.tag == "MainCamera") return c;
				return null;
			}
		}
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public int sortingOrder;
	}
	public class MeshRenderer : Renderer { }

	public class Texture : Object { }
	public class Material : Object { }
	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) { }
	}

	public enum QueueMode { CompleteOthers, PlayNow }

	public class AnimationState
	{
		public string name;
		public float length = 1f;
		public float time;
		public float speed = 1f;
		internal float startedAt = float.NegativeInfinity;
		internal float startTime;
		internal bool Playing
		{
			get
			{
				float left = speed >= 0 ? length - startTime : startTime;
				return Time.time - startedAt < left / Math.Max(Math.Abs(speed), 1e-6f) - 1e-4f;
			}
		}
	}

	public class Animation : Behaviour
	{
		/// <summary>The clip Play() plays; the first named clip when not set.</summary>
		public string clip = "default";
		[NonSerialized] Dictionary<string, AnimationState> states;

		public AnimationState this[string name]
		{
			get
			{
				if (states == null) states = new Dictionary<string, AnimationState>();
				AnimationState s;
				if (!states.TryGetValue(name, out s)) states[name] = s = new AnimationState { name = name };
				return s;
			}
		}
		public bool isPlaying
		{
			get
			{
				if (states != null) foreach (AnimationState s in states.Values) if (s.Playing) return true;
				return false;
			}
		}
		public string playingClip
		{
			get
			{
				if (states != null) foreach (AnimationState s in states.Values) if (s.Playing) return s.name;
				return null;
			}
		}
		public bool Play() { return Play(clip); }
		/// <summary>
		/// Any name plays, as a new one-second state when unknown, and the call always gives true;
		/// Unity returns false when no clip of that name exists.
		/// </summary>
		public bool Play(string name)
		{
			Stop();
			AnimationState s = this[name];
			s.startTime = s.time;
			s.startedAt = Time.time;
			return true;
		}
		public void Stop()
		{
			if (states != null) foreach (AnimationState s in states.Values) s.startedAt = float.NegativeInfinity;
		}
		/// <summary>
		/// Fade length and mode are ignored: the clip starts at once and stops the others, where
		/// Unity under CompleteOthers waits for them to finish.
		/// </summary>
		public AnimationState CrossFadeQueued(string name, float fadeLength, QueueMode mode) { Play(name); return this[name]; }
	}

	public class ParticleSystem : Component
	{
		public float duration = 1f;
		public Color startColor = Color.white;
		public float startSize = 1f;
		float startedAt = float.NegativeInfinity;
		public bool isPlaying { get { return Time.time - startedAt < duration - 1e-4f; } }
		public void Play() { startedAt = Time.time; }
		public void Stop() { startedAt = float.NegativeInfinity; }
		public void Clear() { }
	}

	public class AudioClip : Object
	{
		public float length = 1f;
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop;
		public float volume = 1f;
		float startedAt = float.NegativeInfinity;
		public bool isPlaying { get { return clip != null && (loop ? startedAt > float.NegativeInfinity : Time.time - startedAt < clip.length - 1e-4f); } }
		public void Play() { startedAt = Time.time; }
		public void Stop() { startedAt = float.NegativeInfinity; }
	}

	public static class AudioListener
	{
		public static float volume = 1f;
	}

	public class Collider : Component
	{
		public bool enabled = true;
	}
	public class BoxCollider : Collider { }

	/// <summary>A box of size around its object's position plus offset.</summary>
	public class Collider2D : Behaviour
	{
		public Vector2 size = new Vector2(1, 1);
		public Vector2 offset;
		public Bounds bounds { get { return new Bounds(transform.position + (Vector3)offset, new Vector3(size.x, size.y, 0)); } }
		public Rigidbody2D attachedRigidbody
		{
			get
			{
				for (Transform t = transform; t != null; t = t.parent)
				{
					Rigidbody2D rb = t.GetComponent<Rigidbody2D>();
					if (rb != null) return rb;
				}
				return null;
			}
		}
	}
	public class BoxCollider2D : Collider2D { }

	public class Rigidbody2D : Component
	{
		public Vector2 velocity;
		public float gravityScale = 1f;
		public bool isKinematic;
		public Vector2 position { get { return transform.position; } set { transform.position = new Vector3(value.x, value.y, transform.position.z); } }
	}

	public static class Physics2D
	{
		public static Vector2 gravity = new Vector2(0, -9.81f);
		static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();
		internal static void Reset() { touching.Clear(); }

		/// <summary>
		/// Only OnTriggerEnter2D is sent, for any overlap, and bodies pass through each other;
		/// Unity pushes solid colliders apart and calls OnCollisionEnter2D for them.
		/// </summary>
		internal static void Step()
		{
			foreach (Rigidbody2D rb in Engine.FindAll<Rigidbody2D>())
			{
				if (rb.isKinematic || !rb.gameObject.activeInHierarchy) continue;
				rb.velocity += gravity * rb.gravityScale * Time.fixedDeltaTime;
				rb.transform.position += (Vector3)(rb.velocity * Time.fixedDeltaTime);
			}
			List<Collider2D> all = new List<Collider2D>();
			foreach (Collider2D c in Engine.FindAll<Collider2D>())
				if (c.enabled && c.gameObject.activeInHierarchy) all.Add(c);
			HashSet<(Collider2D, Collider2D)> now = new HashSet<(Collider2D, Collider2D)>();
			List<(Collider2D, Collider2D)> entered = new List<(Collider2D, Collider2D)>();
			for (int i = 0; i < all.Count; i++)
			{
				if (all[i].attachedRigidbody == null) continue;
				for (int j = 0; j < all.Count; j++)
				{
					if (i == j || (j < i && all[j].attachedRigidbody != null)) continue;
					if (!Overlap(all[i].bounds, all[j].bounds)) continue;
					var pair = i < j ? (all[i], all[j]) : (all[j], all[i]);
					now.Add(pair);
					if (!touching.Contains(pair)) entered.Add(pair);
				}
			}
			touching = now;
			foreach (var pair in entered)
			{
				Notify(pair.Item1, pair.Item2);
				Notify(pair.Item2, pair.Item1);
			}
		}

		static bool Overlap(Bounds a, Bounds b)
		{
			return Math.Abs(a.center.x - b.center.x) * 2 < a.size.x + b.size.x && Math.Abs(a.center.y - b.center.y) * 2 < a.size.y + b.size.y;
		}

		static void Notify(Collider2D self, Collider2D other)
		{
			if (self.destroyed || other.destroyed) return;
			foreach (Component c in self.gameObject.components.ToArray())
				if (c is MonoBehaviour && ((MonoBehaviour)c).enabled && !c.destroyed) Engine.Send(c, "OnTriggerEnter2D", other);
		}
	}
}
