// Stand-in for the Unity engine's player loop: one world per process, stepped by the host one fixed
// 0.02 s frame at a time. It runs the MonoBehaviour messages, coroutines, Invoke timers, scene loads
// and 2D physics in Unity's order. Not the engine: no rendering, no editor, no asset pipeline.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		static List<GameObject> world = new List<GameObject>();
		static List<Behaviour> behaviours = new List<Behaviour>();
		static List<Coroutine> coroutines = new List<Coroutine>();
		static List<Timer> timers = new List<Timer>();
		static List<Object> pendingDestroy = new List<Object>();
		static Stack<List<Component>> batches = new Stack<List<Component>>();
		static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static Dictionary<string, Object> prefabs = new Dictionary<string, Object>();
		static Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
		static string pendingLevel;
		static bool pendingAdditive;
		internal static int creatingAsset;
		internal static int frame;

		/// <summary>Exceptions the scripts threw; Unity logs them and goes on, so does this.</summary>
		public static readonly List<Exception> Exceptions = new List<Exception>();

		class Timer { public MonoBehaviour owner; public string method; public float at, rate; }

		/// <summary>A fresh world: every object gone, clock at zero, no scenes, prefabs or queued input.</summary>
		public static void Reset()
		{
			foreach (GameObject go in world)
			{
				go.destroyed = true;
				foreach (Component c in go.components) c.destroyed = true;
			}
			world.Clear(); behaviours.Clear(); coroutines.Clear(); timers.Clear(); pendingDestroy.Clear();
			batches.Clear(); scenes.Clear(); prefabs.Clear(); Exceptions.Clear();
			pendingLevel = null; creatingAsset = 0; frame = 0;
			Time.time = 0f; Random.seed = 0;
			Application.Reset(); Input.Reset(); AudioListener.volume = 1f; WWW.Posts.Clear();
			AndroidJavaClass.Calls.Clear(); PlayerPrefs.Reload(); Physics2D.Reset();
		}

		public static void RegisterScene(string name, Action build) { scenes[name] = build; }
		public static void RegisterPrefab(string path, Object prefab) { prefabs[path] = prefab; }
		internal static Object FindPrefab(string path) { Object o; return prefabs.TryGetValue(path, out o) ? o : null; }

		/// <summary>Objects made inside make are assets (prefabs): never awake, never found, only cloned.</summary>
		public static GameObject Asset(Func<GameObject> make)
		{
			creatingAsset++;
			try { return make(); } finally { creatingAsset--; }
		}

		/// <summary>Loads a scene now, as the first level of the player.</summary>
		public static void LoadScene(string name) { pendingLevel = name; pendingAdditive = false; DoPendingLoad(); }

		public static IEnumerable<GameObject> Live()
		{
			foreach (GameObject go in world.ToArray()) if (!go.destroyed) yield return go;
		}
		public static IEnumerable<T> FindAll<T>() where T : Component
		{
			foreach (GameObject go in Live())
				foreach (Component c in go.components.ToArray())
					if (!c.destroyed && c is T) yield return (T)c;
		}

		internal static void Register(GameObject go) { if (!go.asset) world.Add(go); }

		// ---- the frame ----
		public static void Step()
		{
			frame++;
			Time.time += Time.deltaTime;
			Input.BeginFrame();
			DoPendingLoad();
			foreach (Behaviour b in behaviours.ToArray())
				if (Runs(b) && !b.started) { b.started = true; Send(b, "Start"); }
			// Physics and WaitForFixedUpdate coroutines advance exactly once per frame here, and
			// no FixedUpdate message is ever sent. Unity calls FixedUpdate on enabled scripts at
			// each fixed physics step, which can run several times in one frame or not at all.
			Physics2D.Step();
			ResumeAll(c => c.waiting is WaitForFixedUpdate);
			foreach (Behaviour b in behaviours.ToArray()) if (Runs(b) && b.started) Send(b, "Update");
			ResumeAll(c => c.waiting == null ? c.yieldFrame < frame
				: c.waiting is WaitForSeconds ? Time.time >= c.resumeAt - 1e-4f
				: c.waiting is WWW && ((WWW)c.waiting).isDone);
			RunTimers();
			foreach (Behaviour b in behaviours.ToArray()) if (Runs(b) && b.started) Send(b, "LateUpdate");
			ResumeAll(c => c.waiting is WaitForEndOfFrame);
			FlushDestroy();
			DoPendingLoad();
			Input.EndFrame();
		}

		/// <summary>The app going to (true) or coming back from (false) the background.</summary>
		public static void ApplicationPause(bool paused)
		{
			foreach (Behaviour b in behaviours.ToArray()) if (Runs(b)) Send(b, "OnApplicationPause", paused);
		}

		static bool Runs(Behaviour b) { return !b.destroyed && b.enabled && b.gameObject.activeInHierarchy && b is MonoBehaviour; }

		static void DoPendingLoad()
		{
			if (pendingLevel == null) return;
			string level = pendingLevel; pendingLevel = null;
			Action build;
			if (!scenes.TryGetValue(level, out build)) { Debug.LogError("Level '" + level + "' couldn't be loaded: it is not in the scene table"); return; }
			if (!pendingAdditive)
				foreach (GameObject go in Live())
					if (go.transform.parent == null && !go.keep) DestroyNow(go);
			if (!pendingAdditive) Application.loadedLevelName = level;
			BeginBatch();
			try { build(); } finally { EndBatch(); }
		}
		internal static void LoadLevel(string name, bool additive) { pendingLevel = name; pendingAdditive = additive; }

		// ---- messages ----
		internal static MethodInfo FindMethod(Type type, string name)
		{
			var key = (type, name);
			MethodInfo found;
			if (methods.TryGetValue(key, out found)) return found;
			for (Type t = type; t != null && found == null; t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name && (found == null || m.GetParameters().Length > 0)) found = m;
			return methods[key] = found;
		}

		internal static void Send(Component c, string message, params object[] args)
		{
			MethodInfo m = FindMethod(c.GetType(), message);
			if (m == null) return;
			object result = Call(c, m, m.GetParameters().Length == 0 ? null : args);
			// Any message method that returns IEnumerator is started as a coroutine here,
			// including Awake and Update. Unity allows this for Start but reports an error for
			// Awake or Update written as a coroutine.
			if (result is IEnumerator) StartCoroutine((MonoBehaviour)c, (IEnumerator)result, null);
		}

		static object Call(object target, MethodInfo m, object[] args)
		{
			try { return m.Invoke(target, args); }
			catch (TargetInvocationException e) { Report(e.InnerException); return null; }
		}

		/// <summary>An exception a script threw: recorded and logged, as Unity logs it and goes on.</summary>
		public static void Report(Exception e)
		{
			Exceptions.Add(e);
			Debug.LogException(e);
		}

		// ---- activation ----
		static void BeginBatch() { batches.Push(new List<Component>()); }
		static void EndBatch()
		{
			foreach (Component c in batches.Pop()) Activate(c);
		}

		internal static void ComponentAdded(Component c)
		{
			if (c.gameObject.asset) return;
			if (c is Behaviour) behaviours.Add((Behaviour)c);
			if (batches.Count > 0) batches.Peek().Add(c);
			else Activate(c);
		}

		static void Activate(Component c)
		{
			Behaviour b = c as Behaviour;
			if (b == null || b.destroyed || !b.gameObject.activeInHierarchy) return;
			b.gameObject.wasActive = true;
			if (!b.awoken) { b.awoken = true; Send(b, "Awake"); }
			if (!b.destroyed && b.enabled && !b.enabledCalled && b.gameObject.activeInHierarchy) { b.enabledCalled = true; Send(b, "OnEnable"); }
		}

		static void Deactivate(Behaviour b)
		{
			StopCoroutines(b as MonoBehaviour, null);
			if (b.enabledCalled) { b.enabledCalled = false; Send(b, "OnDisable"); }
		}

		internal static void RefreshEnabled(Behaviour b)
		{
			if (!b.gameObject.activeInHierarchy || b.gameObject.asset) return;
			if (b.enabled) Activate(b);
			else if (b.enabledCalled) { b.enabledCalled = false; Send(b, "OnDisable"); }
		}

		/// <summary>Sends Awake/OnEnable or OnDisable to the part of go's hierarchy whose activity changed.</summary>
		internal static void RefreshActivation(GameObject go)
		{
			if (go.asset || go.destroyed) return;
			bool now = go.activeInHierarchy;
			if (now != go.wasActive)
			{
				go.wasActive = now;
				foreach (Component c in go.components.ToArray())
					if (c is Behaviour)
					{
						if (now) { if (batches.Count > 0) batches.Peek().Add(c); else Activate(c); }
						else Deactivate((Behaviour)c);
					}
			}
			foreach (Transform child in go.transform.children.ToArray()) RefreshActivation(child.gameObject);
		}

		// ---- cloning ----
		internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
		{
			GameObject source = original is Component ? ((Component)original).gameObject : (GameObject)original;
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			BeginBatch();
			GameObject copy;
			try
			{
				copy = CopyHierarchy(source, null, map);
				copy.name = source.name + "(Clone)";
				foreach (KeyValuePair<Object, Object> pair in map)
					if (pair.Key is Component && !(pair.Key is Transform)) CopyFields((Component)pair.Key, (Component)pair.Value, map);
				if (position.HasValue) copy.transform.position = position.Value;
				if (rotation.HasValue) copy.transform.rotation = rotation.Value;
			}
			finally { EndBatch(); }
			return original is Component ? map[original] : copy;
		}

		static GameObject CopyHierarchy(GameObject source, Transform parent, Dictionary<Object, Object> map)
		{
			GameObject go = new GameObject(source.name);
			go.tag = source.tag; go.activeSelfFlag = source.activeSelfFlag;
			map[source] = go;
			map[source.transform] = go.transform;
			go.transform.localPosition = source.transform.localPosition;
			go.transform.localRotation = source.transform.localRotation;
			go.transform.localScale = source.transform.localScale;
			if (parent != null) { go.transform.parentRef = parent; parent.children.Add(go.transform); }
			foreach (Component c in source.components)
			{
				if (c is Transform || c.destroyed) continue;
				Component nc = (Component)Activator.CreateInstance(c.GetType(), true);
				nc.gameObjectRef = go;
				go.components.Add(nc);
				map[c] = nc;
			}
			foreach (Transform child in source.transform.children) CopyHierarchy(child.gameObject, go.transform, map);
			foreach (Component c in go.components) if (!(c is Transform)) ComponentAdded(c);
			return go;
		}

		/// <summary>Copies what Unity serializes: public and [SerializeField] fields; references into the copied hierarchy point at the copies.</summary>
		static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
		{
			for (Type t = from.GetType(); t != typeof(Component) && t != null; t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsInitOnly || f.IsNotSerialized) continue;
					bool internalState = f.DeclaringType.Assembly == typeof(Engine).Assembly && !f.IsPublic;
					if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null && !internalState) continue;
					// A value that is not an engine object, an array or a List<T> is copied by
					// reference, so a clone shares an instance of a plain class or a Dictionary
					// with its original. Unity serializes [Serializable] classes by value and
					// skips types it cannot serialize, such as Dictionary.
					f.SetValue(to, CopyValue(f.GetValue(from), map));
				}
			if (from is Behaviour) { ((Behaviour)to).awoken = false; ((Behaviour)to).started = false; ((Behaviour)to).enabledCalled = false; }
		}

		static object CopyValue(object value, Dictionary<Object, Object> map)
		{
			Object o = value as Object;
			if (!ReferenceEquals(o, null)) { Object mapped; return map.TryGetValue(o, out mapped) ? mapped : o; }
			if (value is Array)
			{
				Array src = (Array)value;
				Array dst = Array.CreateInstance(src.GetType().GetElementType(), src.Length);
				for (int i = 0; i < src.Length; i++) dst.SetValue(CopyValue(src.GetValue(i), map), i);
				return dst;
			}
			if (value is IList && value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(List<>))
			{
				IList dst = (IList)Activator.CreateInstance(value.GetType());
				foreach (object item in (IList)value) dst.Add(CopyValue(item, map));
				return dst;
			}
			return value;
		}

		// ---- destroying ----
		internal static void Destroy(Object obj, bool immediate)
		{
			if (ReferenceEquals(obj, null) || obj.destroyed) return;
			if (immediate) DestroyNow(obj);
			else if (!pendingDestroy.Contains(obj)) pendingDestroy.Add(obj);
		}

		static void FlushDestroy()
		{
			while (pendingDestroy.Count > 0)
			{
				Object o = pendingDestroy[0];
				pendingDestroy.RemoveAt(0);
				DestroyNow(o);
			}
		}

		static void DestroyNow(Object obj)
		{
			if (obj.destroyed) return;
			GameObject go = obj as GameObject;
			if (go == null)
			{
				Component c = (Component)obj;
				if (c is Transform) { DestroyNow(c.gameObject); return; }
				DestroyComponent(c);
				c.gameObject.components.Remove(c);
				return;
			}
			foreach (Transform child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
			foreach (Component c in go.components.ToArray()) if (!(c is Transform)) DestroyComponent(c);
			go.destroyed = true;
			go.transform.destroyed = true;
			if (go.transform.parentRef != null) go.transform.parentRef.children.Remove(go.transform);
			world.Remove(go);
		}

		static void DestroyComponent(Component c)
		{
			Behaviour b = c as Behaviour;
			if (b != null)
			{
				if (b.enabledCalled) Deactivate(b);
				StopCoroutines(b as MonoBehaviour, null);
				CancelTimers(b as MonoBehaviour, null);
				if (b.awoken) Send(b, "OnDestroy");
				behaviours.Remove(b);
			}
			c.destroyed = true;
		}

		// ---- coroutines ----
		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string name)
		{
			Coroutine co = new Coroutine { owner = owner, routine = routine, methodName = name };
			// Starting a coroutine on an inactive or destroyed owner quietly returns a finished
			// coroutine here. Unity logs an error saying the game object is inactive.
			if (owner.destroyed || !owner.gameObject.activeInHierarchy) { co.done = true; return co; }
			coroutines.Add(co);
			Resume(co);
			return co;
		}

		static void Resume(Coroutine co)
		{
			bool more;
			try { more = co.routine.MoveNext(); }
			catch (Exception e) { Report(e); more = false; }
			if (co.done) return;
			if (!more) { Finish(co); return; }
			object y = co.routine.Current;
			co.waiting = y is WaitForSeconds || y is WaitForFixedUpdate || y is WaitForEndOfFrame || y is Coroutine || y is WWW ? y : null;
			co.yieldFrame = frame;
			if (y is WaitForSeconds) co.resumeAt = Time.time + ((WaitForSeconds)y).seconds;
			Coroutine child = y as Coroutine;
			if (child != null) { if (child.done) { co.waiting = null; co.yieldFrame = frame - 1; } else child.parent = co; }
		}

		static void Finish(Coroutine co)
		{
			co.done = true;
			coroutines.Remove(co);
			if (co.parent != null && !co.parent.done) Resume(co.parent);
		}

		static void ResumeAll(Predicate<Coroutine> ready)
		{
			foreach (Coroutine co in coroutines.ToArray())
				if (!co.done && !(co.waiting is Coroutine) && ready(co)) Resume(co);
		}

		internal static void StopCoroutines(MonoBehaviour owner, string name)
		{
			if (owner == null) return;
			foreach (Coroutine co in coroutines.ToArray())
				if (co.owner == owner && (name == null || co.methodName == name)) { co.done = true; coroutines.Remove(co); }
		}

		// ---- Invoke ----
		internal static void AddTimer(MonoBehaviour owner, string method, float delay, float rate)
		{
			timers.Add(new Timer { owner = owner, method = method, at = Time.time + delay, rate = rate });
		}
		internal static void CancelTimers(MonoBehaviour owner, string method)
		{
			if (owner == null) return;
			timers.RemoveAll(t => t.owner == owner && (method == null || t.method == method));
		}
		static void RunTimers()
		{
			foreach (Timer t in timers.ToArray())
			{
				if (!timers.Contains(t) || Time.time < t.at - 1e-4f) continue;
				if (t.rate > 0) t.at += t.rate; else timers.Remove(t);
				if (!t.owner.destroyed && t.owner.gameObject.activeInHierarchy) Send(t.owner, t.method);
			}
		}
	}
}
