// Stand-in for the Unity engine's player loop: it keeps the scene's objects, calls the scripts'
// lifecycle methods by reflection (Awake, OnEnable, Start, FixedUpdate, Update, LateUpdate, OnGUI,
// OnDisable, OnDestroy; the cameras' culling with OnBecameVisible/OnBecameInvisible, and OnRenderObject),
// runs coroutines, Invoke and the animations' events, destroys at the end of the frame, loads scenes
// through the builders marked [SceneBuilder] and prefabs through [PrefabBuilder], with simulated time;
// Application.Quit ends the scene, the kept objects too.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>Marks a static method that builds the scene of that name (index: build order).</summary>
	[AttributeUsage(AttributeTargets.Method)]
	public sealed class SceneBuilderAttribute : Attribute
	{
		public readonly string Name; public readonly int Index;
		public SceneBuilderAttribute(string name, int index) { Name = name; Index = index; }
	}

	/// <summary>Marks a static method that builds the prefab found at that resource path; it returns the root.</summary>
	[AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
	public sealed class PrefabBuilderAttribute : Attribute
	{
		public readonly string Path;
		public PrefabBuilderAttribute(string path) { Path = path; }
	}

	public static class Engine
	{
		static readonly List<GameObject> sceneObjects = new List<GameObject>();
		static readonly List<Component> pendingWake = new List<Component>();
		static int deferDepth;
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
		static readonly List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
		static readonly Dictionary<string, MethodInfo> sceneBuilders = new Dictionary<string, MethodInfo>();
		static readonly Dictionary<string, int> sceneIndex = new Dictionary<string, int>();
		static readonly Dictionary<string, MethodInfo> prefabBuilders = new Dictionary<string, MethodInfo>(StringComparer.OrdinalIgnoreCase);
		static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>(StringComparer.OrdinalIgnoreCase);
		static bool registriesScanned;
		static string pendingScene;
		static AsyncOperation pendingOperation;
		static float fixedAccumulator;
		static bool inFrame;

		/// <summary>Exceptions the scripts threw in engine callbacks (the engine logs them and goes on).</summary>
		public static readonly List<Exception> Exceptions = new List<Exception>();
		public static bool QuitRequested { get; internal set; }
		public static string LoadedScene { get; private set; } = "";
		public static int LoadedSceneIndex { get; private set; }
		internal static bool BuildingAsset;

		class InvokeEntry { public MonoBehaviour target; public string method; public float due; public float repeat; }

		// ---------------- registry ----------------
		internal static void Register(GameObject go)
		{
			if (go.isAsset) return;
			sceneObjects.Add(go);
			go.wasActive = deferDepth == 0;
		}
		internal static IEnumerable<GameObject> SceneObjects() { return sceneObjects.Where(g => !g.isDestroyed).ToList(); }
		public static IList<GameObject> AllObjects { get { return SceneObjects().ToList(); } }

		internal static IEnumerable<Object> FindObjects(Type type, bool all)
		{
			if (typeof(GameObject).IsAssignableFrom(type))
				return SceneObjects().Where(g => all || g.activeInHierarchy).Cast<Object>();
			if (typeof(Component).IsAssignableFrom(type) || type.IsInterface)
				return SceneObjects().Where(g => all || g.activeInHierarchy).SelectMany(g => g.components)
					.Where(c => !c.isDestroyed && type.IsInstanceOfType(c)).Cast<Object>();
			return Enumerable.Empty<Object>();
		}

		public static Type FindType(string name)
		{
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type t = a.GetType(name, false);
				if (t != null) return t;
			}
			return null;
		}

		// ---------------- lifecycle ----------------
		static readonly Dictionary<(Type, string, int), MethodInfo> methodCache = new Dictionary<(Type, string, int), MethodInfo>();
		/// <summary>A method of that name on the type or its bases, whatever its visibility; args: -1 any, else that count.</summary>
		internal static MethodInfo FindMethod(Type type, string name, int args)
		{
			var key = (type, name, args);
			if (methodCache.TryGetValue(key, out MethodInfo found)) return found;
			for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name && !m.IsGenericMethodDefinition && (args < 0 || m.GetParameters().Length == args)) { found = m; break; }
				if (found != null) break;
			}
			methodCache[key] = found;
			return found;
		}

		internal static object Call(Component c, string name, params object[] args)
		{
			MethodInfo m = FindMethod(c.GetType(), name, args.Length);
			if (m == null) return null;
			return Call(c, m, args);
		}
		internal static object Call(object target, MethodInfo m, object[] args)
		{
			try { return m.Invoke(target, args.Length == 0 ? null : args); }
			catch (TargetInvocationException e) { Report(e.InnerException ?? e); }
			catch (ArgumentException e) { Report(e); }
			return null;
		}
		static void Report(Exception e) { Exceptions.Add(e); Debug.LogException(e); }

		internal static void ComponentAdded(Component c)
		{
			if (c.go.isAsset) return;
			if (deferDepth > 0) { pendingWake.Add(c); return; }
			if (c.go.activeInHierarchy) Wake(c);
		}

		static void Wake(Component c)
		{
			if (c.isDestroyed) return;
			if (!c.awoken)
			{
				c.awoken = true;
				if (c is MonoBehaviour) Call(c, "Awake");
			}
			if (c is Behaviour b && b.enabledFlag && !b.onEnabled && !c.isDestroyed && c.go.activeInHierarchy)
			{
				b.onEnabled = true;
				if (c is MonoBehaviour) Call(c, "OnEnable");
			}
		}

		static void Sleep(Component c)
		{
			if (c is Behaviour b && b.onEnabled)
			{
				b.onEnabled = false;
				if (c is MonoBehaviour) Call(c, "OnDisable");
			}
		}

		internal static void EnabledChanged(Behaviour b)
		{
			if (b.go == null || b.go.isAsset || deferDepth > 0 || !b.go.activeInHierarchy) return;
			if (b.enabledFlag) Wake(b); else Sleep(b);
		}

		internal static void RefreshActivity(GameObject root)
		{
			if (root == null || root.isAsset || deferDepth > 0) return;
			foreach (GameObject g in new[] { root }.Concat(root.transform.AllDescendants().Select(t => t.gameObject)).ToList())
			{
				bool now = g.activeInHierarchy;
				if (now == g.wasActive || g.isDestroyed) continue;
				g.wasActive = now;
				foreach (Component c in g.components.ToList())
				{
					if (now) Wake(c);
					else
					{
						Sleep(c);
						StopCoroutines(c as MonoBehaviour, x => true);
					}
				}
			}
		}

		/// <summary>Runs build (a scene or an instantiation) with Awake/OnEnable held back until it is done.</summary>
		public static T Deferred<T>(Func<T> build)
		{
			deferDepth++;
			T result;
			try { result = build(); }
			finally { deferDepth--; }
			if (deferDepth == 0) FlushWake();
			return result;
		}

		static void FlushWake()
		{
			while (pendingWake.Count > 0)
			{
				List<Component> batch = pendingWake.ToList();
				pendingWake.Clear();
				foreach (GameObject g in batch.Select(c => c.go).Distinct()) g.wasActive = g.activeInHierarchy;
				foreach (Component c in batch) if (!c.isDestroyed && c.go.activeInHierarchy) Wake(c);
			}
		}

		// ---------------- destroy ----------------
		internal static void ScheduleDestroy(Object obj, float t)
		{
			destroyQueue.Add(new KeyValuePair<Object, float>(obj, t <= 0f ? -1f : Time.time + t));
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj.isDestroyed) return;
			if (obj is GameObject go)
			{
				// as the engine does: every component of the tree is disabled before any is destroyed
				List<GameObject> tree = new[] { go }.Concat(go.transform.AllDescendants().Select(t => t.gameObject)).ToList();
				if (!go.isAsset) foreach (GameObject g in tree) foreach (Component c in g.components.ToList()) Sleep(c);
				foreach (GameObject g in tree)
				{
					foreach (Component c in g.components.ToList()) if (!(c is Transform)) DestroyComponent(c);
					g.isDestroyed = true;
					g.transform.isDestroyed = true;
					sceneObjects.Remove(g);
					StopCoroutinesOf(g);
				}
				if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
			}
			else if (obj is Transform tr) DestroyNow(tr.gameObject);
			else if (obj is Component comp) { DestroyComponent(comp); comp.go.components.Remove(comp); }
			else obj.isDestroyed = true;
		}

		static void DestroyComponent(Component c)
		{
			if (c.isDestroyed) return;
			if (!c.go.isAsset)
			{
				Sleep(c);
				if (c.awoken && c is MonoBehaviour) Call(c, "OnDestroy");
				if (c is Collider col) Physics.Forget(col);
			}
			c.isDestroyed = true;
			if (c is MonoBehaviour mb) { StopCoroutines(mb, x => true); CancelInvoke(mb, null); }
		}

		static void ProcessDestroyQueue(bool endOfFrame)
		{
			List<KeyValuePair<Object, float>> due = destroyQueue.Where(p => (endOfFrame && p.Value < 0f) || (p.Value >= 0f && p.Value <= Time.time)).ToList();
			foreach (var p in due) destroyQueue.Remove(p);
			foreach (var p in due) DestroyNow(p.Key);
		}

		// ---------------- coroutines and invoke ----------------
		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			if (routine == null) return null;
			Coroutine co = new Coroutine { routine = routine, owner = owner, methodName = methodName };
			if (owner == null || !owner.go.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + (owner == null ? "" : owner.name) + "' is inactive!");
				co.done = true;
				return co;
			}
			coroutines.Add(co);
			Step(co);
			return co;
		}

		static void Step(Coroutine co)
		{
			if (co.done) return;
			bool more;
			try { more = co.routine.MoveNext(); }
			catch (Exception e) { Report(e); more = false; }
			if (!more) { co.done = true; coroutines.Remove(co); return; }
			object y = co.routine.Current;
			co.waitingOn = y;
			if (y is WaitForSeconds w) co.resumeAt = Time.time + w.seconds;
			else if (y is IEnumerator nested) { co.child = StartCoroutine(co.owner, nested, null); co.waitingOn = co.child; }
		}

		static bool Ready(Coroutine co, string phase)
		{
			object y = co.waitingOn;
			if (y is WaitForFixedUpdate) return phase == "fixed";
			if (y is WaitForEndOfFrame) return phase == "end";
			if (phase != "update") return false;
			if (y == null) return true;
			if (y is WaitForSeconds) return Time.time >= co.resumeAt;
			if (y is Coroutine c) return c.done;
			if (y is AsyncOperation op) return op.isDone;
			if (y is WWW www) return www.isDone;
			if (y is CustomYieldInstruction cy) return !cy.keepWaiting;
			return true;
		}

		static void RunCoroutines(string phase)
		{
			foreach (Coroutine co in coroutines.ToList())
			{
				if (co.done) continue;
				if (co.owner == null || co.owner.isDestroyed || !co.owner.go.activeInHierarchy) { co.done = true; coroutines.Remove(co); continue; }
				if (Ready(co, phase)) Step(co);
			}
		}

		internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which)
		{
			if (owner == null) return;
			foreach (Coroutine co in coroutines.Where(c => c.owner == owner && which(c)).ToList()) { co.done = true; coroutines.Remove(co); }
		}
		static void StopCoroutinesOf(GameObject go)
		{
			foreach (Coroutine co in coroutines.Where(c => c.owner != null && c.owner.go == go).ToList()) { co.done = true; coroutines.Remove(co); }
		}

		internal static void AddInvoke(MonoBehaviour target, string method, float time, float repeat)
		{
			invokes.Add(new InvokeEntry { target = target, method = method, due = Time.time + time, repeat = repeat });
		}
		internal static void CancelInvoke(MonoBehaviour target, string method)
		{
			invokes.RemoveAll(i => i.target == target && (method == null || i.method == method));
		}
		internal static bool IsInvoking(MonoBehaviour target, string method)
		{
			return invokes.Any(i => i.target == target && (method == null || i.method == method));
		}
		static void RunInvokes()
		{
			foreach (InvokeEntry i in invokes.ToList())
			{
				if (!invokes.Contains(i)) continue;
				if (i.target == null || i.target.isDestroyed) { invokes.Remove(i); continue; }
				if (Time.time < i.due) continue;
				if (i.repeat > 0f) i.due += i.repeat; else invokes.Remove(i);
				Call(i.target, i.method);
			}
		}

		// ---------------- messages ----------------
		internal static bool Message(GameObject go, string method, object arg)
		{
			if (go == null || go.isDestroyed || (!go.isAsset && !go.activeInHierarchy)) return false;
			bool received = false;
			foreach (Component c in go.components.ToList())
			{
				if (!(c is MonoBehaviour) || c.isDestroyed) continue;
				MethodInfo m = arg != null ? FindMethod(c.GetType(), method, 1) : null;
				if (m != null) { Call(c, m, new[] { arg }); received = true; continue; }
				m = FindMethod(c.GetType(), method, 0);
				if (m != null) { Call(c, m, new object[0]); received = true; continue; }
				m = arg == null ? FindMethod(c.GetType(), method, 1) : null;
				if (m != null) { Call(c, m, new object[] { null }); received = true; }
			}
			return received;
		}

		/// <summary>Sends a message to every script of the scene (OnApplicationPause, OnApplicationFocus, ...).</summary>
		public static void SendToAll(string method, params object[] args)
		{
			foreach (MonoBehaviour mb in Behaviours())
				if (FindMethod(mb.GetType(), method, args.Length) != null) Call(mb, method, args);
		}

		static List<MonoBehaviour> Behaviours()
		{
			var list = new List<MonoBehaviour>();
			foreach (GameObject g in sceneObjects.ToList())
				if (!g.isDestroyed && g.activeInHierarchy)
					foreach (Component c in g.components) if (c is MonoBehaviour mb && !mb.isDestroyed) list.Add(mb);
			return list;
		}

		// ---------------- the frame ----------------
		/// <summary>Runs one frame of 1/60 s of simulated time.</summary>
		public static void Frame()
		{
			if (QuitRequested) return;
			EnsureRegistries();
			inFrame = true;
			Time.BeginFrame();
			Input.BeginFrame();
			RunStarts();
			fixedAccumulator += Time.deltaTime;
			int guard = 0;
			while (Time.fixedDeltaTime > 0f && fixedAccumulator >= Time.fixedDeltaTime && guard++ < 10)
			{
				fixedAccumulator -= Time.fixedDeltaTime;
				Time.inFixed = true;
				foreach (MonoBehaviour mb in Behaviours()) if (mb.enabledFlag && mb.started) CallIfAny(mb, "FixedUpdate");
				Physics.Step(Time.fixedDeltaTime);
				RunCoroutines("fixed");
				Time.inFixed = false;
			}
			foreach (MonoBehaviour mb in Behaviours()) if (mb.enabledFlag && mb.started && !mb.isDestroyed) CallIfAny(mb, "Update");
			RunInvokes();
			RunCoroutines("update");
			Animation.SendEvents();
			foreach (MonoBehaviour mb in Behaviours()) if (mb.enabledFlag && mb.started && !mb.isDestroyed) CallIfAny(mb, "LateUpdate");
			Render();
			GUI.BeginFrame();
			// OnGUI runs once per frame here, inside one GUI.BeginFrame/EndFrame pair, whereas
			// Unity can call it several times a frame, once per GUI event such as layout, repaint
			// and each input event.
			foreach (MonoBehaviour mb in Behaviours()) if (mb.enabledFlag && !mb.isDestroyed) CallIfAny(mb, "OnGUI");
			GUI.EndFrame();
			RunCoroutines("end");
			// Every queued Destroy, delayed or not, is applied only here, after rendering, OnGUI
			// and the end-of-frame coroutines, whereas Unity destroys objects after the current
			// Update loop and before rendering.
			ProcessDestroyQueue(true);
			inFrame = false;
			if (QuitRequested) EndApplication();
			else if (pendingScene != null) DoLoad();
		}

		/// <summary>The camera whose rendering is under way (Camera.current), while OnRenderObject runs.</summary>
		internal static Camera CurrentCamera { get; private set; }

		// The rendering step (after LateUpdate, before OnGUI): nothing is drawn, but the cameras cull every
		// renderer, so that Renderer.isVisible holds and OnBecameVisible/OnBecameInvisible reach the scripts
		// of a renderer's object when it comes into or goes out of every camera's view; then, for each camera
		// that draws (by depth), OnRenderObject on every enabled script, as after that camera rendered.
		static void Render()
		{
			List<Camera> cams = SceneObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.components)
				.OfType<Camera>().Where(c => c.Renders).OrderBy(c => c.depth).ToList();
			foreach (GameObject g in SceneObjects())
			{
				if (g.isDestroyed) continue;
				bool active = g.activeInHierarchy;
				foreach (Component c in g.components.ToList())
				{
					if (!(c is Renderer r) || r.isDestroyed) continue;
					bool now = false;
					if (active && r.enabled && cams.Count > 0)
					{
						Bounds b = r.bounds;
						foreach (Camera cam in cams) if (cam.Sees(b, g.layer)) { now = true; break; }
					}
					if (now == r.visibleFlag) continue;
					r.visibleFlag = now;
					if (active && !g.isDestroyed) Message(g, now ? "OnBecameVisible" : "OnBecameInvisible", null);
				}
			}
			foreach (Camera cam in cams)
			{
				if (!cam.Renders) continue;
				CurrentCamera = cam;
				try
				{
					foreach (MonoBehaviour mb in Behaviours())
						if (mb.enabledFlag && !mb.isDestroyed && FindMethod(mb.GetType(), "OnRenderObject", 0) != null) CallIfAny(mb, "OnRenderObject");
				}
				finally { CurrentCamera = null; }
			}
		}

		static void CallIfAny(MonoBehaviour mb, string name)
		{
			MethodInfo m = FindMethod(mb.GetType(), name, 0);
			if (m != null) Call(mb, m, new object[0]);
		}

		static void RunStarts()
		{
			foreach (MonoBehaviour mb in Behaviours())
			{
				if (mb.started || !mb.enabledFlag || mb.isDestroyed || !mb.go.activeInHierarchy) continue;
				// one whose Destroy is already due (called while its scene was built) never starts
				if (destroyQueue.Any(p => p.Key == mb && p.Value < 0f)) continue;
				mb.started = true;
				MethodInfo m = FindMethod(mb.GetType(), "Start", 0);
				if (m == null) continue;
				object r = Call(mb, m, new object[0]);
				if (r is IEnumerator e) StartCoroutine(mb, e, "Start");
			}
		}

		// ---------------- scenes and prefabs ----------------
		static void EnsureRegistries()
		{
			if (registriesScanned) return;
			registriesScanned = true;
			try { Assembly.Load("Program"); } catch (Exception) { }
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type[] types;
				try { types = a.GetTypes(); } catch (ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }
				foreach (Type t in types)
					foreach (MethodInfo m in t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
					{
						foreach (SceneBuilderAttribute s in m.GetCustomAttributes(typeof(SceneBuilderAttribute), false)) { sceneBuilders[s.Name] = m; sceneIndex[s.Name] = s.Index; }
						foreach (PrefabBuilderAttribute p in m.GetCustomAttributes(typeof(PrefabBuilderAttribute), false)) prefabBuilders[p.Path] = m;
					}
			}
		}

		public static IEnumerable<string> SceneNames { get { EnsureRegistries(); return sceneIndex.OrderBy(p => p.Value).Select(p => p.Key); } }
		internal static string SceneName(int index) { EnsureRegistries(); return sceneIndex.FirstOrDefault(p => p.Value == index).Key; }

		internal static AsyncOperation RequestLoad(string name)
		{
			EnsureRegistries();
			if (name == null || !sceneBuilders.ContainsKey(name))
			{
				Debug.LogError("Level '" + name + "' (-1) couldn't be loaded because it has not been added to the build settings.");
				return new AsyncOperation { done = true };
			}
			pendingScene = name;
			pendingOperation = new AsyncOperation();
			return pendingOperation;
		}

		/// <summary>Loads a scene at once (the host's first scene).</summary>
		public static void LoadNow(string name)
		{
			RequestLoad(name);
			if (pendingScene != null) DoLoad();
		}

		static void DoLoad()
		{
			string name = pendingScene;
			AsyncOperation op = pendingOperation;
			pendingScene = null;
			Unload(false);
			LoadedScene = name;
			LoadedSceneIndex = sceneIndex[name];
			Time.LevelLoaded();
			Deferred(() => { Call(null, sceneBuilders[name], new object[0]); return 0; });
			op.done = true;
			foreach (MonoBehaviour mb in Behaviours())
				if (FindMethod(mb.GetType(), "OnLevelWasLoaded", 1) != null) Call(mb, "OnLevelWasLoaded", LoadedSceneIndex);
		}

		// the scene (and, kept: the objects kept across loads) goes: every script is disabled before any is destroyed
		static void Unload(bool kept)
		{
			List<GameObject> unloaded = sceneObjects.Where(g => g.transform.parent == null && (kept || !g.keptOnLoad) && !g.isDestroyed).ToList();
			foreach (GameObject root in unloaded)
				foreach (Transform t in new[] { root.transform }.Concat(root.transform.AllDescendants()))
					foreach (Component c in t.gameObject.components.ToList()) Sleep(c);
			foreach (GameObject g in unloaded) DestroyNow(g);
			destroyQueue.RemoveAll(p => p.Key.isDestroyed);
		}

		/// <summary>
		/// Application.Quit: at the end of the frame (at once between frames) OnApplicationQuit reaches every
		/// script, then every object is disabled and destroyed, as the engine ends the scene when the application quits.
		/// </summary>
		internal static void Quit()
		{
			if (QuitRequested) return;
			QuitRequested = true;
			if (!inFrame) EndApplication();
		}
		static void EndApplication()
		{
			SendToAll("OnApplicationQuit");
			Unload(true);
		}

		/// <summary>The prefab at a resource path, built once by its [PrefabBuilder]; null when none builds it.</summary>
		public static GameObject Prefab(string path)
		{
			EnsureRegistries();
			if (prefabs.TryGetValue(path, out GameObject go) && go != null) return go;
			if (!prefabBuilders.TryGetValue(path, out MethodInfo m)) return null;
			bool was = BuildingAsset;
			BuildingAsset = true;
			try { go = (GameObject)m.Invoke(null, null); }
			finally { BuildingAsset = was; }
			prefabs[path] = go;
			return go;
		}

		/// <summary>Forgets the whole scene and all state (for a new start in the same process).</summary>
		public static void Reset()
		{
			foreach (GameObject g in sceneObjects.ToList()) { g.isDestroyed = true; foreach (Component c in g.components) c.isDestroyed = true; }
			sceneObjects.Clear(); pendingWake.Clear(); coroutines.Clear(); invokes.Clear(); destroyQueue.Clear();
			prefabs.Clear(); pendingScene = null; fixedAccumulator = 0; deferDepth = 0; inFrame = false; CurrentCamera = null;
			Exceptions.Clear(); QuitRequested = false; LoadedScene = "";
			Time.Reset(); Input.Reset(); Physics.Reset(); GUI.Reset();
		}
	}
}
