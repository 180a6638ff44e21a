// The host's interface to the UnityEngine stand-in: the part of Unity that loads scenes, keeps
// the objects, runs the frames and feeds input. example/ and the tests use only this class to
// drive the game: register scene builders, build prefabs as assets, register Resources paths,
// step frames, feed touches and keys, and see whether Application.Quit was called.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Drives the scene frame by frame on a fixed step instead of real time. Each Step advances the
	/// clock and swaps in the touches and keys queued since the last frame. It then does any
	/// requested scene load and calls Start, FixedUpdate with 2D physics, Update, coroutines,
	/// Invoke, animators and LateUpdate on live scripts, and only at the end destroys what Destroy
	/// queued. Objects made during BuildAsset, a scene build or a clone are held back by the
	/// _suppress count and woken together through SyncTree once the whole tree exists. Script
	/// messages are looked up by reflection and cached per type, name and argument count.
	/// </summary>
	public static class Engine
	{
		/// <summary>
		/// One frame of the host, in unscaled seconds; never the wall clock, so runs repeat.
		/// </summary>
		private const float frameStep = 1f / 60f;

		private static readonly List<GameObject> _objects = new List<GameObject>();
		private static readonly Dictionary<string, Action> _scenes = new Dictionary<string, Action>();
		private static readonly Dictionary<string, Object> _resources = new Dictionary<string, Object>();
		private static readonly List<Coroutine> _coroutines = new List<Coroutine>();
		private static readonly List<KeyValuePair<MonoBehaviour, KeyValuePair<string, double>>> _invokes = new List<KeyValuePair<MonoBehaviour, KeyValuePair<string, double>>>();
		private static readonly List<Object> _pendingDestroy = new List<Object>();
		private static readonly Dictionary<string, MethodInfo> _methods = new Dictionary<string, MethodInfo>();
		private static int _suppress;
		private static int _buildingAsset;
		private static string _pendingScene;
		private static double _fixedTime;

		internal static List<Touch> _touches = new List<Touch>();
		internal static List<Touch> _nextTouches = new List<Touch>();
		internal static HashSet<KeyCode> _keys = new HashSet<KeyCode>();
		internal static HashSet<KeyCode> _nextKeys = new HashSet<KeyCode>();

		public static string sceneName { get; private set; }
		public static bool quitRequested { get; internal set; }

		/// <summary>
		/// The project's layer names, index = layer number (Unity's Tags and Layers settings).
		/// </summary>
		public static string[] layerNames = new string[] { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };

		public static void RegisterScene(string name, Action build) { _scenes[name] = build; }

		/// <summary>
		/// Loads a scene at once, as Unity loads the first scene of a build.
		/// </summary>
		public static void LoadFirstScene(string name)
		{
			_pendingScene = name;
			DoPendingLoad();
		}

		internal static void RequestLoad(string name) { _pendingScene = name; }

		/// <summary>
		/// Builds objects that are assets (prefabs): never woken, updated, found or unloaded.
		/// </summary>
		public static T BuildAsset<T>(Func<T> build)
		{
			_buildingAsset++;
			_suppress++;
			try { return build(); }
			finally { _buildingAsset--; _suppress--; }
		}

		public static void RegisterResource(string path, Object asset) { _resources[path] = asset; }
		internal static Object FindResource(string path)
		{
			Object o;
			return _resources.TryGetValue(path, out o) ? o : null;
		}

		public static void SetScreen(int width, int height) { Screen.width = width; Screen.height = height; }

		public static void Touch(int fingerId, TouchPhase phase, Vector2 position)
		{
			_nextTouches.Add(new Touch { fingerId = fingerId, phase = phase, position = position });
		}

		public static void KeyDown(KeyCode key) { _nextKeys.Add(key); }

		public static void Run(float seconds)
		{
			// Unlike Unity's frames, whose length follows real time, each step here is exactly
			// frameStep, so Run(1) makes 60 steps and Run(0.01) makes one, since 0.6 rounds to 1.
			int frames = (int)Math.Round(seconds / frameStep);
			for (int i = 0; i < frames && !quitRequested; ++i) Step();
		}

		/// <summary>
		/// One frame, in Unity's order.
		/// </summary>
		public static void Step()
		{
			Time.frameCount++;
			Time.unscaledDeltaTime = frameStep;
			Time.deltaTime = frameStep * Time.timeScale;
			Time._time += Time.deltaTime;
			Time._unscaledTime += frameStep;
			List<Touch> t = _touches; _touches = _nextTouches; _nextTouches = t; _nextTouches.Clear();
			HashSet<KeyCode> k = _keys; _keys = _nextKeys; _nextKeys = k; _nextKeys.Clear();
			if (_touches.Count > 0) Input.mousePosition = _touches[0].position;

			DoPendingLoad();
			foreach (Component c in LiveComponents())
				if (c is UI.GridLayoutGroup) ((UI.GridLayoutGroup)c).Layout();
			CallStarts();

			_fixedTime += Time.deltaTime;
			float delta = Time.deltaTime;
			// Unity limits how much time one frame can feed to FixedUpdate through
			// Time.maximumDeltaTime; this loop has no such limit, so a large timeScale runs as
			// many fixed steps in one frame as the scaled time covers. With a fixedDeltaTime of
			// 0.02, 1/60 s frames run five fixed steps every six frames, and the 1e-6 slack lets
			// the sixth frame fire when the sum lands on 0.02 with float drift.
			while (_fixedTime >= Time.fixedDeltaTime - 1e-6)
			{
				_fixedTime -= Time.fixedDeltaTime;
				Time.deltaTime = Time.fixedDeltaTime;
				CallAll("FixedUpdate");
				Physics2D.Simulate(Time.fixedDeltaTime);
				Time.deltaTime = delta;
			}

			CallStarts();
			CallAll("Update");
			RunCoroutines(false);
			RunInvokes();
			foreach (Component c in LiveComponents())
			{
				if (c is Animator && ((Animator)c).enabled) ((Animator)c).Advance();
				else if (c is ParticleSystem) ((ParticleSystem)c).Advance();
			}
			CallAll("LateUpdate");
			RunCoroutines(true);
			FlushDestroy();
		}

		/// <summary>
		/// Application.Quit: ends the host's loop; PlayerPrefs are written as the program quits.
		/// </summary>
		internal static void Quit()
		{
			quitRequested = true;
			PlayerPrefs.Save();
		}

		/// <summary>
		/// For tests: every object, kept or not, is destroyed and the clock and input start over.
		/// </summary>
		public static void Reset()
		{
			foreach (GameObject go in _objects.ToArray())
				if (go.transform.parent == null) DestroyNow(go);
			_objects.Clear();
			_coroutines.Clear();
			_invokes.Clear();
			_pendingDestroy.Clear();
			_resources.Clear();
			_touches.Clear(); _nextTouches.Clear(); _keys.Clear(); _nextKeys.Clear();
			_pendingScene = null;
			sceneName = null;
			quitRequested = false;
			_fixedTime = 0;
			Time.Reset();
			Physics2D.Reset();
			Input.mousePosition = Vector3.zero;
		}

		// ---------------------------------------------------------------- objects

		internal static void Register(GameObject go)
		{
			if (_buildingAsset > 0) go._isAsset = true;
			else _objects.Add(go);
		}

		internal static IEnumerable<GameObject> LiveObjects()
		{
			foreach (GameObject go in _objects.ToArray())
				if (!go._destroyed) yield return go;
		}

		/// <summary>
		/// The root objects of the loaded scene and the kept ones, in the order they were made.
		/// </summary>
		public static List<GameObject> RootObjects()
		{
			List<GameObject> roots = new List<GameObject>();
			foreach (GameObject go in LiveObjects())
				if (go.transform.parent == null) roots.Add(go);
			return roots;
		}

		private static List<Component> LiveComponents()
		{
			List<Component> list = new List<Component>();
			foreach (GameObject go in _objects.ToArray())
			{
				if (go._destroyed || !go.activeInHierarchy) continue;
				list.AddRange(go._components);
			}
			return list;
		}

		private static bool IsLive(GameObject go)
		{
			return _suppress == 0 && !go._isAsset && !go._destroyed && go.activeInHierarchy;
		}

		internal static void SyncTree(GameObject go)
		{
			if (_suppress > 0 || go._isAsset) return;
			List<GameObject> tree = new List<GameObject>();
			Flatten(go, tree);
			foreach (GameObject g in tree)
				foreach (Component c in g._components.ToArray())
					if (!c._destroyed) c.Sync(IsLive(g));
		}

		internal static void SyncComponent(Component c)
		{
			if (_suppress > 0 || c.gameObject._isAsset) return;
			c.Sync(IsLive(c.gameObject));
		}

		private static void Flatten(GameObject go, List<GameObject> list)
		{
			list.Add(go);
			foreach (Transform child in go.transform._children.ToArray()) Flatten(child.gameObject, list);
		}

		internal static void Keep(Object target)
		{
			GameObject go = target is Component ? ((Component)target).gameObject : target as GameObject;
			if (go == null) return;
			while (go.transform.parent != null) go = go.transform.parent.gameObject;
			go._kept = true;
		}

		internal static void Destroy(Object obj)
		{
			if (!Object.IsNull(obj) && !_pendingDestroy.Contains(obj)) _pendingDestroy.Add(obj);
		}

		private static void FlushDestroy()
		{
			while (_pendingDestroy.Count > 0)
			{
				Object obj = _pendingDestroy[0];
				_pendingDestroy.RemoveAt(0);
				if (Object.IsNull(obj)) continue;
				if (obj is GameObject) DestroyNow((GameObject)obj);
				else if (obj is Component) DestroyComponent((Component)obj);
				else obj._destroyed = true;
			}
		}

		private static void DestroyComponent(Component c)
		{
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null)
			{
				if (mb._enableCalled) { mb._enableCalled = false; Call(mb, "OnDisable"); }
				if (mb._awoken) Call(mb, "OnDestroy");
				StopCoroutines(mb);
			}
			c._destroyed = true;
			c.gameObject._components.Remove(c);
		}

		private static void DestroyNow(GameObject go)
		{
			List<GameObject> tree = new List<GameObject>();
			Flatten(go, tree);
			foreach (GameObject g in tree)
				foreach (Component c in g._components.ToArray())
				{
					MonoBehaviour mb = c as MonoBehaviour;
					if (mb != null && mb._enableCalled) { mb._enableCalled = false; Call(mb, "OnDisable"); }
				}
			foreach (GameObject g in tree)
				foreach (Component c in g._components.ToArray())
				{
					MonoBehaviour mb = c as MonoBehaviour;
					if (mb != null && mb._awoken) Call(mb, "OnDestroy");
					if (mb != null) StopCoroutines(mb);
					c._destroyed = true;
				}
			if (go.transform.parent != null) go.transform.parent._children.Remove(go.transform);
			foreach (GameObject g in tree)
			{
				g._destroyed = true;
				_objects.Remove(g);
			}
		}

		private static void DoPendingLoad()
		{
			if (_pendingScene == null) return;
			string name = _pendingScene;
			_pendingScene = null;
			foreach (GameObject go in _objects.ToArray())
				if (!go._destroyed && go.transform.parent == null && !go._kept) DestroyNow(go);
			Action build;
			if (!_scenes.TryGetValue(name, out build))
			{
				Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
				return;
			}
			sceneName = name;
			int before = _objects.Count;
			List<GameObject> existing = new List<GameObject>(_objects);
			_suppress++;
			try { build(); }
			finally { _suppress--; }
			// The scene's objects wake only once the whole scene is built and wired.
			foreach (GameObject go in _objects.ToArray())
				if (!existing.Contains(go) && go.transform.parent == null) SyncTree(go);
		}

		// ---------------------------------------------------------------- cloning

		private static readonly object Skip = new object();

		internal static Object Clone(Object original, Transform parent)
		{
			GameObject source = original is Component ? ((Component)original).gameObject : (GameObject)original;
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject clone;
			_suppress++;
			try
			{
				clone = CloneTree(source, map);
				clone.name = source.name + "(Clone)";
				foreach (KeyValuePair<Object, Object> pair in new List<KeyValuePair<Object, Object>>(map))
					if (pair.Key is Component) CopyFields(pair.Key, pair.Value, map);
				if (parent != null) clone.transform.SetParent(parent, false);
			}
			finally { _suppress--; }
			SyncTree(clone);
			return map[original];
		}

		private static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
		{
			GameObject go = new GameObject(source.name);
			go.tag = source.tag;
			go.layer = source.layer;
			go._activeSelf = source._activeSelf;
			map[source] = go;
			if (source.transform is RectTransform) go.transform.BecomeRect();
			map[source.transform] = go.transform;
			foreach (Component c in source._components)
			{
				if (c is Transform || c._destroyed) continue;
				Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
				copy._gameObject = go;
				go._components.Add(copy);
				map[c] = copy;
			}
			foreach (Transform child in source.transform._children)
			{
				GameObject childCopy = CloneTree(child.gameObject, map);
				childCopy.transform._parent = go.transform;
				go.transform._children.Add(childCopy.transform);
			}
			return go;
		}

		private static void CopyFields(object src, object dst, Dictionary<Object, Object> map)
		{
			Assembly stubs = typeof(Engine).Assembly;
			for (Type t = src.GetType(); t != null && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsDefined(typeof(NonSerializedAttribute), false) || f.IsInitOnly) continue;
					bool serialized = t.Assembly == stubs || f.IsPublic || f.IsDefined(typeof(SerializeField), false);
					if (!serialized) continue;
					object value = CopyValue(f.GetValue(src), map);
					if (value != Skip) f.SetValue(dst, value);
				}
			}
		}

		private static object CopyValue(object value, Dictionary<Object, Object> map)
		{
			if (value == null) return null;
			Object uo = value as Object;
			if (uo != null)
			{
				Object mapped;
				return map.TryGetValue(uo, out mapped) ? mapped : uo;
			}
			Type type = value.GetType();
			if (type.IsValueType || value is string) return value;
			if (type.IsArray)
			{
				Array a = (Array)value;
				Array copy = Array.CreateInstance(type.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; ++i) copy.SetValue(CopyValue(a.GetValue(i), map), i);
				return copy;
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList list = (IList)Activator.CreateInstance(type);
				foreach (object item in (IList)value) list.Add(CopyValue(item, map));
				return list;
			}
			if (type.IsDefined(typeof(SerializableAttribute), false) && !(value is Delegate) && !(value is IDictionary))
			{
				object copy = Activator.CreateInstance(type, true);
				CopyFields(value, copy, map);
				return copy;
			}
			return Skip;
		}

		// ---------------------------------------------------------------- messages

		/// <summary>
		/// Calls a script message by name, public or not, on the most derived declaration.
		/// Exceptions are logged and the frame goes on, as in Unity.
		/// </summary>
		internal static bool Call(Component target, string name, object arg = null)
		{
			MethodInfo m = FindMethod(target.GetType(), name, arg != null);
			if (m == null) return false;
			try { m.Invoke(target, arg != null ? new object[] { arg } : null); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
			return true;
		}

		private static MethodInfo FindMethod(Type type, string name, bool withArg)
		{
			string key = type.FullName + "." + name + (withArg ? "/1" : "/0");
			MethodInfo found;
			if (_methods.TryGetValue(key, out found)) return found;
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (m.Name == name && m.GetParameters().Length == (withArg ? 1 : 0)) { found = m; break; }
				}
				if (found != null) break;
			}
			_methods[key] = found;
			return found;
		}

		/// <summary>
		/// Sends a message with one argument to every script on the object that takes it.
		/// </summary>
		internal static void SendToScripts(GameObject go, string name, object arg)
		{
			if (!go.activeInHierarchy) return;
			foreach (Component c in go._components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb != null && !mb._destroyed && mb._enabled) Call(mb, name, arg);
			}
		}

		private static void CallStarts()
		{
			foreach (Component c in LiveComponents())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb == null || mb._started || !mb._enableCalled || mb._destroyed) continue;
				mb._started = true;
				Call(mb, "Start");
			}
		}

		private static void CallAll(string name)
		{
			foreach (Component c in LiveComponents())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb == null || !mb._started || !mb._enableCalled || mb._destroyed) continue;
				Call(mb, name);
			}
		}

		// ---------------------------------------------------------------- coroutines and Invoke

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			if (!owner.gameObject.activeInHierarchy)
			{
				Debug.LogError(string.Format("Coroutine couldn't be started because the the game object '{0}' is inactive!", owner.name));
				return null;
			}
			Coroutine co = new Coroutine { _owner = owner, _routine = routine };
			Advance(co);
			if (!co._done) _coroutines.Add(co);
			return co;
		}

		private static void Advance(Coroutine co)
		{
			try
			{
				if (!co._routine.MoveNext()) { co._done = true; return; }
			}
			catch (Exception e)
			{
				Debug.LogException(e);
				co._done = true;
				return;
			}
			co._wait = co._routine.Current;
			co._yieldFrame = Time.frameCount;
			if (co._wait is WaitForSeconds) co._until = (float)(Time._time + ((WaitForSeconds)co._wait)._seconds);
			if (co._wait is WaitForSecondsRealtime) co._until = (float)(Time._unscaledTime + ((WaitForSecondsRealtime)co._wait)._seconds);
		}

		internal static void StopCoroutines(MonoBehaviour owner)
		{
			foreach (Coroutine co in _coroutines)
				if (co._owner == (object)owner) co._done = true;
		}

		private static void RunCoroutines(bool endOfFrame)
		{
			foreach (Coroutine co in _coroutines.ToArray())
			{
				if (co._done) continue;
				bool ready;
				object w = co._wait;
				if (w is WaitForEndOfFrame) ready = endOfFrame;
				else if (endOfFrame) ready = false;
				else if (w is WaitForSeconds) ready = Time.frameCount > co._yieldFrame && Time._time >= co._until - 1e-5;
				else if (w is WaitForSecondsRealtime) ready = Time.frameCount > co._yieldFrame && Time._unscaledTime >= co._until - 1e-5;
				else if (w is Coroutine) ready = ((Coroutine)w)._done;
				else ready = Time.frameCount > co._yieldFrame;
				if (ready) Advance(co);
			}
			_coroutines.RemoveAll(c => c._done);
		}

		internal static void Invoke(MonoBehaviour owner, string name, float time)
		{
			_invokes.Add(new KeyValuePair<MonoBehaviour, KeyValuePair<string, double>>(owner, new KeyValuePair<string, double>(name, Time._time + time)));
		}

		private static void RunInvokes()
		{
			foreach (var entry in _invokes.ToArray())
			{
				if (Time._time < entry.Value.Value - 1e-5) continue;
				_invokes.Remove(entry);
				if (!entry.Key._destroyed) Call(entry.Key, entry.Value.Key);
			}
		}
	}
}
