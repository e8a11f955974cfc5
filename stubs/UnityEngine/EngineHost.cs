// Stand-in for the engine player's main loop (UnityEngine): EngineHost is what the host program and the tests call
// (scenes, resources, start, frames, the player's pause and clicks); Engine keeps the world and runs each frame in the
// engine's order: Start, Update, coroutines, Invoke, LateUpdate, camera renders, end-of-frame coroutines, destroys,
// level load.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class EngineHost
	{
		// Exceptions thrown by scripts (logged and swallowed, as the engine does), for tests to check.
		public static readonly List<Exception> Exceptions = new List<Exception>();

		// A fresh world: no objects, scenes, resources; time 0; input cleared.
		public static void Reset()
		{
			Engine.Reset();
		}

		// Scene order is registration order (index 0 first).
		public static void RegisterScene(string name, Action build)
		{
			Engine.scenes.Add(new KeyValuePair<string, Action>(name, build));
		}

		public static T RegisterResource<T>(string path, T asset) where T : Object
		{
			Resources.registry[path] = asset;
			return Asset(asset);
		}

		// Marks an object (a GameObject: its whole hierarchy) as an asset: never woken, not found, kept across loads.
		public static T Asset<T>(T obj) where T : Object
		{
			Engine.MarkAsset(obj);
			return obj;
		}

		// Loads scene 0 at once. Until Start (or the first Frame) nothing is woken, so prefabs can be built first.
		public static void Start()
		{
			Engine.running = true;
			Application.LoadLevel(0);
			Engine.LoadPendingLevel();
		}

		public static void Frame(float dt)
		{
			Engine.Frame(dt);
		}

		public static void Run(float seconds, float dt = 1f / 30f)
		{
			int frames = (int)Math.Ceiling(seconds / dt - 1e-4);
			for (int i = 0; i < frames; i++)
			{
				Frame(dt);
			}
		}

		// The player leaves the app and comes back that much real time later: OnApplicationPause(true), then (false), to
		// every script on an active object.
		public static void Away(double seconds)
		{
			// Only OnApplicationPause is sent here. On a device, the engine also sends
			// OnApplicationFocus(false) when the player leaves and OnApplicationFocus(true) when
			// they return, and no script here receives those.
			foreach (bool paused in new[] { true, false })
			{
				foreach (Component c in Engine.components.ToArray())
				{
					if (Engine.Live(c) && c.awoken && c.go.activeInHierarchy)
					{
						Engine.Send(c, "OnApplicationPause", new object[] { paused });
					}
				}
				Time.realtimeExact += paused ? seconds : 0d;
			}
		}

		// The player's tap on an object: the mouse goes to its place on the main camera's screen, then its scripts get
		// OnMouseDown and OnMouseUp.
		public static void Click(GameObject go)
		{
			Camera cam = Camera.main;
			if (cam != null)
			{
				Input.mousePosition = cam.WorldToScreenPoint(go.transform.position);
			}
			// The messages go straight to the object's scripts, with no raycast from the mouse
			// position and no Collider needed. The engine, by contrast, sends OnMouseDown only to
			// an object whose collider is under the pointer, and it also sends OnMouseUpAsButton,
			// which is not sent here.
			foreach (string message in new[] { "OnMouseDown", "OnMouseUp" })
			{
				foreach (Component c in go.components.ToArray())
				{
					if (Engine.Live(c) && go.activeInHierarchy)
					{
						Engine.Send(c, message, null);
					}
				}
			}
		}

		// The live GameObjects that are not assets, in creation order (active or not).
		public static IEnumerable<GameObject> SceneObjects()
		{
			List<GameObject> list = new List<GameObject>();
			foreach (GameObject go in Engine.objects)
			{
				if (!go.destroyed && !go.isAsset)
				{
					list.Add(go);
				}
			}
			return list;
		}
	}

	internal static class Engine
	{
		internal class Invocation
		{
			public MonoBehaviour target;
			public string methodName;
			public double time;
			public int frame;
		}

		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Component> components = new List<Component>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<Invocation> invokes = new List<Invocation>();
		internal static readonly List<KeyValuePair<Object, double>> destroys = new List<KeyValuePair<Object, double>>();
		internal static readonly List<KeyValuePair<string, Action>> scenes = new List<KeyValuePair<string, Action>>();
		internal static bool running;      // false after Reset until Start or Frame: nothing is woken
		internal static bool building;     // a scene's build action is running: nothing is woken
		internal static int suppress;      // Instantiate is copying: nothing is woken
		internal static bool pendingWake;  // objects were made while nothing could be woken
		internal static int pendingLevel = -1;
		private static readonly Dictionary<Tuple<Type, string, int>, MethodInfo> methods = new Dictionary<Tuple<Type, string, int>, MethodInfo>();

		internal static bool Live(Component c)
		{
			return !c.destroyed && !c.isAsset && c.go != null;
		}

		private static bool CanWake(GameObject go)
		{
			return running && !building && suppress == 0 && !go.isAsset && go.activeInHierarchy;
		}

		internal static void Reset()
		{
			running = building = pendingWake = false;
			suppress = 0;
			pendingLevel = -1;
			foreach (GameObject go in objects.ToArray())
			{
				if (!go.destroyed && !go.isAsset && go.transform.parentRaw == null)
				{
					DestroyGameObject(go);
				}
			}
			foreach (GameObject go in objects)
			{
				go.destroyed = true;
				foreach (Component c in go.components)
				{
					c.destroyed = true;
				}
			}
			foreach (Object o in Resources.registry.Values)
			{
				o.destroyed = true;
			}
			objects.Clear();
			components.Clear();
			coroutines.Clear();
			invokes.Clear();
			destroys.Clear();
			scenes.Clear();
			Camera.all.Clear();
			Resources.Reset();
			Time.Reset();
			Input.Reset();
			Screen.Reset();
			Application.Reset();
			TouchScreenKeyboard.Reset();
			RenderUIState.Reset();
			EngineHost.Exceptions.Clear();
		}

		internal static void MarkAsset(Object obj)
		{
			obj.isAsset = true;
			GameObject root = obj as GameObject ?? (obj is Component ? ((Component)obj).go : null);
			if (root == null)
			{
				return;
			}
			foreach (GameObject go in root.Subtree())
			{
				go.isAsset = true;
				foreach (Component c in go.components)
				{
					Deactivate(c);
					c.isAsset = true;
				}
				StopCoroutines(co => co.owner.go == go);
			}
		}

		// Scripts' messages: a method of that name (private ones too) with that many parameters, declared by the script.
		internal static MethodInfo FindMethod(Type type, string name, int parameterCount)
		{
			Tuple<Type, string, int> key = Tuple.Create(type, name, parameterCount);
			MethodInfo found;
			if (!methods.TryGetValue(key, out found))
			{
				for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour) && t != typeof(Component); t = t.BaseType)
				{
					foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						if (m.Name == name && m.GetParameters().Length == parameterCount)
						{
							found = m;
							break;
						}
					}
				}
				methods[key] = found;
			}
			return found;
		}

		internal static void Send(Component c, string name, object[] args)
		{
			if (!(c is MonoBehaviour))
			{
				return;
			}
			MethodInfo method = FindMethod(c.GetType(), name, args == null ? 0 : args.Length);
			if (method == null)
			{
				return;
			}
			try
			{
				IEnumerator routine = method.Invoke(c, args) as IEnumerator;
				if (routine != null)
				{
					StartCoroutine((MonoBehaviour)c, routine, name);
				}
			}
			catch (TargetInvocationException e)
			{
				Report(e.InnerException ?? e, c.GetType().Name + "." + name);
			}
		}

		internal static void Report(Exception e, string where)
		{
			EngineHost.Exceptions.Add(e);
			Console.Error.WriteLine("Exception in " + where + ": " + e);
		}

		private static void Guard(Component c, Action action, string where)
		{
			try
			{
				action();
			}
			catch (Exception e)
			{
				Report(e, c.GetType().Name + "." + where);
			}
		}

		// Awake the first time, then OnEnable if it is enabled.
		private static void Activate(Component c)
		{
			if (c.destroyed)
			{
				return;
			}
			if (!c.awoken)
			{
				c.awoken = true;
				Send(c, "Awake", null);
				if (c.destroyed || !c.go.activeInHierarchy)
				{
					return;
				}
			}
			if (!c.enabledCalled && c.engineEnabled)
			{
				c.enabledCalled = true;
				Guard(c, c.OnEngineEnable, "OnEngineEnable");
				Send(c, "OnEnable", null);
			}
		}

		private static void Deactivate(Component c)
		{
			if (c.enabledCalled)
			{
				c.enabledCalled = false;
				Guard(c, c.OnEngineDisable, "OnEngineDisable");
				Send(c, "OnDisable", null);
			}
		}

		internal static void Added(Component c)
		{
			if (CanWake(c.go))
			{
				Activate(c);
			}
			else if (!c.isAsset)
			{
				pendingWake = true;
			}
		}

		internal static void EnabledChanged(Behaviour b)
		{
			if (!b.enabled)
			{
				Deactivate(b);
			}
			else if (b.awoken && !b.destroyed && CanWake(b.go))
			{
				Activate(b);
			}
		}

		internal static void WakeTree(GameObject root)
		{
			if (!CanWake(root))
			{
				pendingWake |= !root.isAsset;
				return;
			}
			foreach (GameObject go in root.Subtree())
			{
				if (go.activeInHierarchy)
				{
					foreach (Component c in go.components.ToArray())
					{
						Activate(c);
					}
				}
			}
		}

		private static void WakePending()
		{
			pendingWake = false;
			foreach (GameObject go in objects.ToArray())
			{
				if (!go.destroyed && CanWake(go))
				{
					foreach (Component c in go.components.ToArray())
					{
						Activate(c);
					}
				}
			}
		}

		internal static bool[] ActiveStates(List<GameObject> tree)
		{
			bool[] states = new bool[tree.Count];
			for (int i = 0; i < tree.Count; i++)
			{
				states[i] = tree[i].activeInHierarchy;
			}
			return states;
		}

		// After SetActive or a new parent: wake what became active, disable what became inactive.
		internal static void HierarchyChanged(List<GameObject> tree, bool[] before)
		{
			for (int i = 0; i < tree.Count; i++)
			{
				GameObject go = tree[i];
				bool now = go.activeInHierarchy;
				if (before[i] && !now)
				{
					foreach (Component c in go.components.ToArray())
					{
						Deactivate(c);
					}
					StopCoroutines(co => co.owner.go == go);
				}
				else if (!before[i] && now)
				{
					if (CanWake(go))
					{
						foreach (Component c in go.components.ToArray())
						{
							Activate(c);
						}
					}
					else if (!go.isAsset)
					{
						pendingWake = true;
					}
				}
			}
		}

		internal static IEnumerable<Object> FindAll(Type type)
		{
			foreach (GameObject go in objects.ToArray())
			{
				if (go.destroyed || go.isAsset || !go.activeInHierarchy)
				{
					continue;
				}
				if (type.IsInstanceOfType(go))
				{
					yield return go;
				}
				foreach (Component c in go.components.ToArray())
				{
					if (!c.destroyed && type.IsInstanceOfType(c))
					{
						yield return c;
					}
				}
			}
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			if (routine == null)
			{
				Debug.LogError("StartCoroutine on " + owner.name + " was given no routine");
				return null;
			}
			if (!owner.go.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine co = new Coroutine(owner, routine, methodName);
			coroutines.Add(co);
			Step(co);
			return co;
		}

		private static void Step(Coroutine co)
		{
			object instruction;
			try
			{
				if (!co.routine.MoveNext())
				{
					Finish(co);
					// A routine waiting for this one goes on in the same step, as in the engine.
					foreach (Coroutine waiting in coroutines.ToArray())
					{
						if (!waiting.done && waiting.wait == Coroutine.Wait.Routine && waiting.inner == co)
						{
							Step(waiting);
						}
					}
					return;
				}
				instruction = co.routine.Current;
			}
			catch (Exception e)
			{
				Report(e, co.owner.GetType().Name + " coroutine " + (co.methodName ?? co.routine.GetType().Name));
				Finish(co);
				return;
			}
			if (!co.done)
			{
				co.WaitFor(instruction);
			}
		}

		private static void Finish(Coroutine co)
		{
			co.done = true;
			coroutines.Remove(co);
		}

		internal static void StopCoroutines(Predicate<Coroutine> match)
		{
			foreach (Coroutine co in coroutines.ToArray())
			{
				if (match(co))
				{
					Finish(co);
				}
			}
		}

		internal static void Frame(float dt)
		{
			running = true;
			if (pendingWake)
			{
				WakePending();
			}
			Time.Advance(dt);
			for (int pass = 0; pass < 8; pass++)
			{
				bool any = false;
				foreach (Component c in components.ToArray())
				{
					if (c is MonoBehaviour && !c.started && c.enabledCalled && Live(c))
					{
						c.started = true;
						any = true;
						Send(c, "Start", null);
					}
				}
				if (!any)
				{
					break;
				}
			}
			// The engine runs FixedUpdate zero or more times per frame before Update, and OnGUI
			// after rendering. This loop sends neither, nor any physics or collision messages, so
			// scripts that depend on them get nothing.
			foreach (Component c in components.ToArray())
			{
				if (c.enabledCalled && Live(c))
				{
					Guard(c, c.OnEngineUpdate, "OnEngineUpdate");
					if (c.started && c.enabledCalled)
					{
						Send(c, "Update", null);
					}
				}
			}
			foreach (Coroutine co in coroutines.ToArray())
			{
				if (!co.done && co.Ready())
				{
					Step(co);
				}
			}
			foreach (Invocation call in invokes.ToArray())
			{
				if (call.target.destroyed)
				{
					invokes.Remove(call);
				}
				else if (Time.frameCount > call.frame && Time.timeExact + 1e-5 >= call.time)
				{
					invokes.Remove(call);
					if (FindMethod(call.target.GetType(), call.methodName, 0) == null)
					{
						Debug.LogError("Trying to Invoke method: " + call.target.GetType().Name + "." + call.methodName + " couldn't be called.");
					}
					Send(call.target, call.methodName, null);
				}
			}
			foreach (Component c in components.ToArray())
			{
				if (c.started && c.enabledCalled && Live(c))
				{
					Send(c, "LateUpdate", null);
				}
			}
			foreach (Camera cam in Camera.all.ToArray())
			{
				if (cam.enabledCalled && Live(cam))
				{
					cam.Render();
				}
			}
			foreach (Coroutine co in coroutines.ToArray())
			{
				if (!co.done && co.wait == Coroutine.Wait.EndOfFrame)
				{
					Step(co);
				}
			}
			foreach (KeyValuePair<Object, double> pair in destroys.ToArray())
			{
				if (Time.timeExact + 1e-5 >= pair.Value)
				{
					destroys.Remove(pair);
					DestroyNow(pair.Key);
				}
			}
			if (pendingLevel >= 0)
			{
				LoadPendingLevel();
			}
			Input.EndFrame();
			Compact();
		}

		private static void Compact()
		{
			objects.RemoveAll(go => go.destroyed);
			components.RemoveAll(c => c.destroyed);
			Camera.all.RemoveAll(c => c.destroyed);
		}

		internal static void DestroyNow(Object obj)
		{
			if (ReferenceEquals(obj, null) || obj.destroyed)
			{
				return;
			}
			if (obj is GameObject)
			{
				DestroyGameObject((GameObject)obj);
			}
			else if (obj is Transform)
			{
				Debug.LogError("Destroying the transform component of " + obj.name + " is not allowed.");
			}
			else if (obj is Component)
			{
				Component c = (Component)obj;
				Deactivate(c);
				StopCoroutines(co => co.owner == c);
				if (c.awoken)
				{
					Send(c, "OnDestroy", null);
				}
				c.destroyed = true;
				c.go.components.Remove(c);
			}
			else
			{
				obj.destroyed = true;
			}
		}

		private static void DestroyGameObject(GameObject root)
		{
			List<GameObject> tree = root.Subtree();
			foreach (GameObject go in tree)
			{
				foreach (Component c in go.components.ToArray())
				{
					Deactivate(c);
				}
			}
			foreach (GameObject go in tree)
			{
				StopCoroutines(co => co.owner.go == go);
				foreach (Component c in go.components.ToArray())
				{
					if (c.awoken && !c.destroyed)
					{
						Send(c, "OnDestroy", null);
					}
					c.destroyed = true;
				}
				go.destroyed = true;
			}
			root.transform.parentLink = null;
		}

		internal static void LoadPendingLevel()
		{
			int index = pendingLevel;
			pendingLevel = -1;
			if (index < 0)
			{
				return;
			}
			foreach (GameObject go in objects.ToArray())
			{
				if (!go.destroyed && !go.isAsset && go.transform.parentRaw == null && !go.dontDestroy)
				{
					DestroyGameObject(go);
				}
			}
			Compact();
			Application.loadedLevel = index;
			building = true;
			try
			{
				scenes[index].Value();
			}
			finally
			{
				building = false;
			}
			WakePending();
		}
	}
}
