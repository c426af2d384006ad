// Stand-in engine host (not a Unity API): player loop, script callbacks, scene loading and resets for the stand-in engine.
using System;
using System.Threading;
using System.Runtime.ExceptionServices;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class EngineHost
	{
		sealed class Scene { public int index; public string name; public Action build; }

		static readonly List<Scene> scenes = new List<Scene>();
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Behaviour> behaviours = new List<Behaviour>();
		internal static readonly List<Collider> colliders = new List<Collider>();
		internal static readonly List<Camera> cameras = new List<Camera>();
		static readonly List<Object> toDestroy = new List<Object>();
		static readonly List<(Object obj, double due)> delayed = new List<(Object, double)>();
		// threads a script starts carry the frame's execution context; each runs to its end
		// before the next frame, so a run repeats exactly and no thread outlives the scene it reads
		static readonly HashSet<Thread> workers = new HashSet<Thread>();
		static readonly AsyncLocal<object> frameFlow = new AsyncLocal<object>(change =>
		{
			Thread t = Thread.CurrentThread;
			if (!change.ThreadContextChanged || t.IsThreadPoolThread || t.IsBackground) return;
			lock (workers) if (change.CurrentValue != null) workers.Add(t);
		});
		// as in Unity, such a thread may not call the engine's main-thread APIs, and an exception that ends it is logged
		// while the game goes on
		static EngineHost()
		{
			ExceptionHandling.SetUnhandledExceptionHandler(e =>
			{
				lock (workers) if (!workers.Contains(Thread.CurrentThread)) return false;
				Debug.LogException(e);
				return true;
			});
		}
		internal static void MainThreadOnly(string name)
		{
			lock (workers) if (workers.Contains(Thread.CurrentThread)) throw new UnityException(name + " can only be called from the main thread.");
		}
		static void JoinWorkers()
		{
			Thread[] list;
			lock (workers) { list = new Thread[workers.Count]; workers.CopyTo(list); workers.Clear(); }
			foreach (Thread t in list) if (t != Thread.CurrentThread) t.Join(10000);
		}
		// plug-in callbacks that arrive on a later frame, as a service's answer does
		static readonly List<Action> later = new List<Action>();
		internal static void Later(Action answer) { lock (later) later.Add(answer); }
		static readonly Dictionary<(Type, string), MethodInfo[]> methods = new Dictionary<(Type, string), MethodInfo[]>();
		static Scene pendingLoad;
		static bool building;
		static int loading;

		public static bool InFrame { get; private set; }
		public static bool LogToConsole = true;
		public static readonly List<(LogType type, string message)> Logs = new List<(LogType, string)>();

		public static void RegisterScene(int index, string name, Action build)
		{
			scenes.RemoveAll(s => s.index == index);
			scenes.Add(new Scene { index = index, name = name, build = build });
		}

		public static GameObject CreatePrefab(string name)
		{
			var g = new GameObject(name);
			g.prefab = true;
			return g;
		}

		public static void LoadScene(int index) { Load(scenes.Find(s => s.index == index), index.ToString()); }
		public static void LoadScene(string name) { Load(scenes.Find(s => s.name == name), name); }

		static void Load(Scene s, string what)
		{
			if (s == null) { Debug.LogError("Level '" + what + "' couldn't be loaded because it has not been added to the build settings."); return; }
			if (InFrame || loading > 0) pendingLoad = s; else DoLoad(s);
		}

		static void DoLoad(Scene s)
		{
			loading++;
			try
			{
				foreach (GameObject g in objects.ToArray())
					if (!g.destroyed && g.tr.parentT is null && !g.keep && !g.prefab) DestroyNow(g);
				bool first = Application.loadedLevel < 0;
				Application.loadedLevel = s.index;
				Application.loadedLevelName = s.name;
				building = true;
				try { s.build?.Invoke(); }
				catch (Exception e) { Debug.LogException(e); }
				finally { building = false; }
				Behaviour[] all = behaviours.ToArray();
				// Every new behaviour in the scene is woken before any is enabled, so all Awake
				// calls run before any OnEnable, whereas Unity runs each script's OnEnable right
				// after its own Awake.
				foreach (Behaviour b in all) if (!b.destroyed && !b.awoken && b.go.activeInHierarchy) Awake(b);
				foreach (Behaviour b in all) if (!b.destroyed && b.awoken && b.enabledField && !b.enabledState && b.go.activeInHierarchy) Enable(b);
				if (!first)
					foreach (Behaviour b in behaviours.ToArray())
						if (!b.destroyed && b.awoken && b.go.activeInHierarchy) Call(b, "OnLevelWasLoaded", s.index);
			}
			finally { loading--; }
			if (loading == 0 && !InFrame && pendingLoad != null) { Scene p = pendingLoad; pendingLoad = null; DoLoad(p); }
		}

		public static void Step(int frames = 1) { for (int i = 0; i < frames; i++) OneFrame(); }

		public static bool RunUntil(Func<bool> condition, int maxFrames)
		{
			for (int i = 0; i < maxFrames; i++)
			{
				if (condition()) return true;
				OneFrame();
			}
			return condition();
		}

		static void OneFrame()
		{
			if (InFrame) throw new InvalidOperationException("EngineHost.Step called during a frame");
			InFrame = true;
			frameFlow.Value = workers;
			Time.BeginFrame();
			try
			{
				WWW.FinishPending();
				Action[] answers;
				lock (later) { answers = later.ToArray(); later.Clear(); }
				foreach (Action a in answers)
				{
					try { a(); }
					catch (Exception e) { Debug.LogException(e); }
				}
				foreach (Behaviour b in behaviours.ToArray())
				{
					if (b.started || !b.enabledState || b.destroyed) continue;
					b.started = true;
					if (Call(b, "Start") is IEnumerator e && b is MonoBehaviour m) m.StartCoroutine(e);
				}
				// The loop calls only Start, Update and OnGUI by name each frame, so FixedUpdate
				// and LateUpdate, which Unity also calls, never run from here.
				foreach (Behaviour b in behaviours.ToArray()) if (b.started && b.enabledState && !b.destroyed) Call(b, "Update");
				CoroutineRunner.FramePhase();
				Physics.CheckTriggers();
				// OnGUI runs once per frame here, whereas Unity calls it several times a frame,
				// once for each GUI event such as layout, repaint and input.
				foreach (Behaviour b in behaviours.ToArray()) if (b.started && b.enabledState && !b.destroyed) Call(b, "OnGUI");
				CoroutineRunner.EndOfFramePhase();
				delayed.RemoveAll(d =>
				{
					if (d.due > Time.timeD + 1e-6) return false;
					toDestroy.Add(d.obj);
					return true;
				});
				// Queued destructions happen only here, after the end-of-frame coroutines, whereas
				// Unity destroys such objects before rendering and so before WaitForEndOfFrame
				// resumes.
				while (toDestroy.Count > 0)
				{
					Object[] list = toDestroy.ToArray();
					toDestroy.Clear();
					foreach (Object o in list) DestroyNow(o);
				}
			}
			finally { InFrame = false; JoinWorkers(); }
			if (pendingLoad != null) { Scene p = pendingLoad; pendingLoad = null; DoLoad(p); }
			Time.EndFrame();
			Input.EndFrame();
			CoroutineRunner.Cleanup();
			objects.RemoveAll(g => g.destroyed);
			behaviours.RemoveAll(b => b.destroyed);
			colliders.RemoveAll(c => c.destroyed);
			cameras.RemoveAll(c => c.destroyed);
		}

		public static void Reset()
		{
			if (InFrame) throw new InvalidOperationException("EngineHost.Reset called during a frame");
			JoinWorkers();
			// Objects are marked destroyed without OnDisable, OnDestroy or OnApplicationQuit, all
			// of which Unity sends when an app closes.
			foreach (GameObject g in objects)
			{
				g.destroyed = true;
				foreach (Component c in g.comps) c.destroyed = true;
			}
			objects.Clear();
			behaviours.Clear();
			colliders.Clear();
			cameras.Clear();
			toDestroy.Clear();
			delayed.Clear();
			later.Clear();
			pendingLoad = null;
			building = false;
			loading = 0;
			CoroutineRunner.Reset();
			Physics.Reset();
			Time.Reset();
			Input.Reset();
			Screen.Reset();
			PlayerPrefs.Unload();
			Application.Reset();
			Social.Reset();
			AndroidJavaObject.staticCalls.Clear();
			ClearStatics(typeof(ChartboostSDK.Chartboost));
			ClearStatics(typeof(Soomla.Store.StoreEvents));
			PlayerPrefs.Unload();
			lock (Logs) Logs.Clear();
		}

		// a plug-in's statics go with the app: a new session has no video cached and no listener on the store
		static void ClearStatics(Type type)
		{
			foreach (FieldInfo f in type.GetFields(BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public))
			{
				if (typeof(Delegate).IsAssignableFrom(f.FieldType)) f.SetValue(null, null);
				else if (f.GetValue(null) is IEnumerable set && !(set is string)) f.FieldType.GetMethod("Clear").Invoke(set, null);
			}
		}

		internal static void Attach(GameObject g, Component c, bool wake)
		{
			c.go = g;
			g.comps.Add(c);
			if (c is Behaviour b) behaviours.Add(b);
			if (c is Collider col) colliders.Add(col);
			if (c is Camera cam) cameras.Add(cam);
			if (!wake || building || !(c is Behaviour bb) || !g.activeInHierarchy) return;
			Awake(bb);
			if (!bb.destroyed && bb.enabledField && !bb.enabledState && g.activeInHierarchy) Enable(bb);
		}

		internal static void Activated(GameObject g) { if (!building && g.activeInHierarchy) Activate(g); }

		internal static void HierarchyChanged(GameObject g, bool was)
		{
			bool now = g.activeInHierarchy;
			if (was == now) return;
			if (!now) Deactivate(g);
			else if (!building) Activate(g);
		}

		internal static void RefreshEnabled(Behaviour b)
		{
			if (b.go is null || !b.awoken || b.destroyed) return;
			bool should = b.enabledField && b.go.activeInHierarchy;
			if (!should && b.enabledState) Disable(b);
			else if (should && !b.enabledState && !building) Enable(b);
		}

		static void Activate(GameObject g)
		{
			foreach (Component c in g.comps.ToArray())
			{
				if (!g.activeInHierarchy) return;
				if (!(c is Behaviour b) || b.destroyed) continue;
				if (!b.awoken) Awake(b);
				if (!b.destroyed && b.enabledField && !b.enabledState && g.activeInHierarchy) Enable(b);
			}
			foreach (Transform t in g.tr.children.ToArray()) if (t.go.activeInHierarchy) Activate(t.go);
		}

		static void Deactivate(GameObject g)
		{
			foreach (Component c in g.comps.ToArray())
			{
				if (c is MonoBehaviour m) CoroutineRunner.StopAll(m);
				if (c is Behaviour b && b.enabledState) Disable(b);
			}
			foreach (Transform t in g.tr.children.ToArray()) Deactivate(t.go);
		}

		static void Awake(Behaviour b) { b.awoken = true; Call(b, "Awake"); }
		static void Enable(Behaviour b) { b.enabledState = true; Call(b, "OnEnable"); }
		static void Disable(Behaviour b) { b.enabledState = false; Call(b, "OnDisable"); }

		internal static void QueueDestroy(Object o, float t)
		{
			if (o is null) return;
			if (t > 0f) delayed.Add((o, Time.timeD + t)); else toDestroy.Add(o);
		}

		internal static void DestroyNow(Object o)
		{
			if (o is null || o.destroyed || o.dying) return;
			o.dying = true;
			if (o is GameObject g)
			{
				if (g.activeInHierarchy) Deactivate(g);
				Kill(g);
				g.tr.parentT?.children.Remove(g.tr);
			}
			else if (o is Transform) { o.dying = false; Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead."); }
			else if (o is Component c)
			{
				if (c is MonoBehaviour m) CoroutineRunner.StopAll(m);
				if (c is Behaviour b)
				{
					if (b.enabledState) Disable(b);
					if (b.awoken) Call(b, "OnDestroy");
				}
				c.go?.comps.Remove(c);
				c.destroyed = true;
			}
			else { o.destroyed = true; Resources.Forget(o); }
		}

		static void Kill(GameObject g)
		{
			foreach (Component c in g.comps.ToArray()) if (c is Behaviour b && b.awoken && !b.destroyed) Call(b, "OnDestroy");
			foreach (Transform t in g.tr.children.ToArray()) Kill(t.go);
			foreach (Component c in g.comps)
			{
				c.destroyed = true;
				if (c is MonoBehaviour m) CoroutineRunner.StopAll(m);
			}
			g.destroyed = true;
		}

		internal static void SendMessage(GameObject g, string name, object value, SendMessageOptions options)
		{
			bool any = false;
			if (!(g is null) && g.activeInHierarchy)
				foreach (Component c in g.comps.ToArray())
				{
					object r;
					if (c is MonoBehaviour && !c.destroyed && Invoke(c, name, value, out r)) any = true;
				}
			if (!any && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + name + " has no receiver!");
		}

		static object Call(Component c, string name, object arg = null)
		{
			object r;
			Invoke(c, name, arg, out r);
			return r;
		}

		static bool Invoke(Component c, string name, object arg, out object result)
		{
			result = null;
			MethodInfo[] ms = Methods(c.GetType(), name);
			if (ms.Length == 0) return false;
			MethodInfo pick = null;
			object[] args = null;
			foreach (MethodInfo m in ms)
			{
				ParameterInfo[] ps = m.GetParameters();
				object conv;
				if (arg != null && ps.Length == 1 && Accepts(ps[0].ParameterType, arg, out conv)) { pick = m; args = new[] { conv }; break; }
			}
			if (pick == null) pick = Array.Find(ms, m => m.GetParameters().Length == 0);
			if (pick != null && args == null) args = new object[0];
			if (pick == null && arg == null)
			{
				pick = ms[0];
				Type p = pick.GetParameters()[0].ParameterType;
				args = new[] { p.IsValueType ? Activator.CreateInstance(p) : null };
			}
			if (pick == null)
			{
				Debug.LogError("Failed to call function " + name + " of class " + c.GetType().Name + ": wrong parameter type");
				return true;
			}
			try { result = pick.Invoke(c, args); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
			return true;
		}

		static bool Accepts(Type p, object arg, out object conv)
		{
			conv = arg;
			if (p.IsInstanceOfType(arg)) return true;
			if (!(arg is IConvertible) || !(p.IsPrimitive || p.IsEnum)) return false;
			try { conv = p.IsEnum ? Enum.ToObject(p, arg) : Convert.ChangeType(arg, p); return true; }
			catch (Exception) { return false; }
		}

		static MethodInfo[] Methods(Type type, string name)
		{
			MethodInfo[] r;
			if (methods.TryGetValue((type, name), out r)) return r;
			var list = new List<MethodInfo>();
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
					if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1) list.Add(m);
			return methods[(type, name)] = list.ToArray();
		}
	}
}
