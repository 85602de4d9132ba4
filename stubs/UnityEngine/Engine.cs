// Stand-in for the Unity engine's player loop: the object registry, the script lifecycle
// (Awake, OnEnable, Start, FixedUpdate, Update, coroutines, LateUpdate, OnDisable, OnDestroy),
// SendMessage by method name, scene loading through builders that the host registers, and
// Destroy at the end of the frame. Only the engine's own code, the Host class and the EZ GUI
// stand-in (its transitions' tickers and its control callbacks) call it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class Engine
	{
		/// <summary>
		/// Each Frame advances time by exactly this step, whereas Unity's frame time follows the
		/// real clock.
		/// </summary>
		public const float FrameTime = 1f / 60f;
		public const float FixedStep = 0.02f;

		static List<GameObject> _objects = new List<GameObject>();
		static List<GameObject> _built;
		static List<Object> _toDestroy = new List<Object>();
		static List<MonoBehaviour> _toStart = new List<MonoBehaviour>();
		static List<Action> _posted = new List<Action>();
		static Dictionary<string, Action> _scenes = new Dictionary<string, Action>();
		static string _pendingLoad;
		static float _fixedTime;
		static Dictionary<string, Type> _types = new Dictionary<string, Type>();
		static Dictionary<string, MethodInfo> _methods = new Dictionary<string, MethodInfo>();

		// Per-frame work of things that are not behaviours (EZ GUI transitions).
		internal static List<Action> tickers = new List<Action>();

		public static bool quit;

		public static List<GameObject> SceneObjects()
		{
			return new List<GameObject>(_objects);
		}

		public static void Register(GameObject go)
		{
			_objects.Add(go);
			if (_built != null)
				_built.Add(go);
		}

		public static void MakeAsset(GameObject go)
		{
			go._isAsset = true;
			_objects.Remove(go);
			if (_built != null)
				_built.Remove(go);
			foreach (Transform child in go.transform._children)
				MakeAsset(child.gameObject);
		}

		static bool Running(GameObject go)
		{
			return go._active && !go._destroyed && !go._isAsset;
		}

		public static void ComponentAdded(Component c)
		{
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null && _built == null && Running(c.gameObject))
				Wake(mb);
		}

		// Awake and OnEnable for the active objects of a copy, or of a builder's objects.
		public static void Activate(GameObject root)
		{
			if (_built != null)
				return;
			List<GameObject> all = new List<GameObject>();
			Gather(root, all);
			WakeAll(all);
		}

		static void Gather(GameObject go, List<GameObject> all)
		{
			all.Add(go);
			foreach (Transform child in go.transform._children)
				Gather(child.gameObject, all);
		}

		static void WakeAll(List<GameObject> all)
		{
			foreach (GameObject go in all)
			{
				if (!Running(go))
					continue;
				foreach (Component c in new List<Component>(go._components))
				{
					if (c is MonoBehaviour && !((MonoBehaviour)c)._awoken)
						Wake((MonoBehaviour)c);
				}
			}
		}

		static void Wake(MonoBehaviour mb)
		{
			mb._awoken = true;
			Call(mb, "Awake", null);
			if (mb._destroyed || !Running(mb.gameObject))
				return;
			if (mb._enabled)
			{
				Call(mb, "OnEnable", null);
				if (!mb._started)
					_toStart.Add(mb);
			}
		}

		public static void SetActive(GameObject go, bool state)
		{
			if (go._active == state)
				return;
			go._active = state;
			if (go._isAsset || go._destroyed || _built != null)
				return;
			foreach (Component c in new List<Component>(go._components))
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb == null)
					continue;
				if (state)
				{
					if (!mb._awoken)
						Wake(mb);
					else if (mb._enabled)
					{
						Call(mb, "OnEnable", null);
						if (!mb._started)
							_toStart.Add(mb);
					}
				}
				else
				{
					if (mb._awoken && mb._enabled)
						Call(mb, "OnDisable", null);
					mb.StopAllCoroutines();
				}
			}
		}

		public static void SetEnabled(Behaviour b, bool state)
		{
			if (b._enabled == state)
				return;
			b._enabled = state;
			MonoBehaviour mb = b as MonoBehaviour;
			if (mb == null || !mb._awoken || !Running(mb.gameObject))
				return;
			if (state)
			{
				Call(mb, "OnEnable", null);
				if (!mb._started)
					_toStart.Add(mb);
			}
			else
			{
				Call(mb, "OnDisable", null);
			}
		}

		public static void Destroy(Object obj)
		{
			if (obj == null)
				return;
			if (!_toDestroy.Contains(obj))
				_toDestroy.Add(obj);
		}

		static void DestroyNow(Object obj)
		{
			if (obj._destroyed)
				return;
			GameObject go = obj as GameObject;
			if (go != null)
			{
				foreach (Transform child in go.transform.ChildrenCopy())
					DestroyNow(child.gameObject);
				foreach (Component c in new List<Component>(go._components))
					DestroyComponent(c);
				if (go.transform._parent != null)
					go.transform._parent._children.Remove(go.transform);
				go._destroyed = true;
				_objects.Remove(go);
			}
			else
			{
				Component c = (Component)obj;
				DestroyComponent(c);
				c.gameObject._components.Remove(c);
			}
		}

		static void DestroyComponent(Component c)
		{
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null && mb._awoken)
			{
				if (mb._enabled && Running(mb.gameObject))
					Call(mb, "OnDisable", null);
				Call(mb, "OnDestroy", null);
				mb.StopAllCoroutines();
			}
			c._destroyed = true;
		}

		public static Type FindType(string name)
		{
			Type found;
			if (_types.TryGetValue(name, out found))
				return found;
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type t = a.GetType(name) ?? a.GetType("UnityEngine." + name);
				if (t != null && typeof(Component).IsAssignableFrom(t))
				{
					found = t;
					break;
				}
			}
			_types[name] = found;
			return found;
		}

		// A method by name on the most derived type that has one, private ones included.
		public static MethodInfo FindMethod(Type type, string name)
		{
			string key = type.FullName + ":" + name;
			MethodInfo found;
			if (_methods.TryGetValue(key, out found))
				return found;
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (m.Name == name && m.GetParameters().Length <= 1)
					{
						found = m;
						break;
					}
				}
				if (found != null)
					break;
			}
			_methods[key] = found;
			return found;
		}

		// Calls the method if the script has it; one without a parameter is called even when a
		// value is passed, as in Unity. Returns whether there was a receiver.
		public static bool Call(MonoBehaviour mb, string name, object value)
		{
			MethodInfo m = FindMethod(mb.GetType(), name);
			if (m == null)
				return false;
			object[] args = m.GetParameters().Length == 0 ? null : new object[] { value };
			try
			{
				object r = m.Invoke(mb, args);
				if (r is IEnumerator)
					mb.StartCoroutine((IEnumerator)r);
			}
			catch (TargetInvocationException e)
			{
				LogException(e.InnerException);
			}
			return true;
		}

		public static void LogException(Exception e)
		{
			Console.WriteLine(e.GetType().Name + ": " + e.Message);
			Console.WriteLine(e.StackTrace);
		}

		public static void SendMessage(GameObject go, string name, object value, bool requireReceiver)
		{
			if (!Running(go))
				return;
			bool received = false;
			foreach (Component c in new List<Component>(go._components))
			{
				if (c is MonoBehaviour && Call((MonoBehaviour)c, name, value))
					received = true;
			}
			if (!received && requireReceiver)
				Debug.LogError("SendMessage " + name + " has no receiver!");
		}

		// A message from the device side (as UnitySendMessage): delivered at the next frame.
		public static void Post(string objectName, string method, string arg)
		{
			_posted.Add(delegate
			{
				GameObject go = Find(objectName);
				if (go != null)
					go.SendMessage(method, arg, SendMessageOptions.DontRequireReceiver);
			});
		}

		public static GameObject Find(string path)
		{
			bool rooted = path.StartsWith("/");
			string[] parts = path.Trim('/').Split('/');
			foreach (GameObject go in _objects)
			{
				if (!go._active || go._destroyed || go.name != parts[parts.Length - 1])
					continue;
				Transform t = go.transform;
				bool match = true;
				for (int i = parts.Length - 2; i >= 0; i--)
				{
					t = t._parent;
					if (t == null || t.name != parts[i])
					{
						match = false;
						break;
					}
				}
				if (match && rooted && t._parent != null)
					match = false;
				if (match)
					return go;
			}
			return null;
		}

		// Coroutines
		public static void Step(Coroutine co)
		{
			if (co.done)
				return;
			bool more;
			try
			{
				more = co.routine.MoveNext();
			}
			catch (Exception e)
			{
				LogException(e);
				more = false;
			}
			if (!more)
			{
				co.done = true;
				co.owner._coroutines.Remove(co);
				return;
			}
			object y = co.routine.Current;
			co.frame = Time._frameCount;
			co.resumeTime = 0;
			co.atEndOfFrame = false;
			// Only WaitForSeconds and WaitForEndOfFrame are honoured. Any other yielded value, a
			// Coroutine included, resumes on the next frame, where Unity would wait for the
			// yielded coroutine to finish.
			if (y is WaitForSeconds)
				co.resumeTime = Time.time + ((WaitForSeconds)y).seconds;
			else if (y is WaitForEndOfFrame)
				co.atEndOfFrame = true;
		}

		static void RunCoroutines(bool endOfFrame)
		{
			foreach (GameObject go in SceneObjects())
			{
				if (!Running(go))
					continue;
				foreach (Component c in new List<Component>(go._components))
				{
					MonoBehaviour mb = c as MonoBehaviour;
					if (mb == null || mb._coroutines.Count == 0)
						continue;
					foreach (Coroutine co in new List<Coroutine>(mb._coroutines))
					{
						if (co.atEndOfFrame == endOfFrame && Time.time >= co.resumeTime && (endOfFrame || co.frame < Time._frameCount))
							Step(co);
					}
				}
			}
		}

		static void CallAll(string name)
		{
			foreach (GameObject go in SceneObjects())
			{
				if (!Running(go))
					continue;
				foreach (Component c in new List<Component>(go._components))
				{
					MonoBehaviour mb = c as MonoBehaviour;
					if (mb != null && mb._enabled && mb._started && !mb._destroyed && Running(go))
						Call(mb, name, null);
				}
			}
		}

		static void RunStarts()
		{
			while (_toStart.Count > 0)
			{
				List<MonoBehaviour> starting = new List<MonoBehaviour>(_toStart);
				_toStart.Clear();
				starting.Sort(delegate(MonoBehaviour a, MonoBehaviour b)
				{
					return _objects.IndexOf(a.gameObject).CompareTo(_objects.IndexOf(b.gameObject));
				});
				foreach (MonoBehaviour mb in starting)
				{
					if (mb._started || mb._destroyed || !mb._enabled || !Running(mb.gameObject))
						continue;
					mb._started = true;
					Call(mb, "Start", null);
				}
			}
		}

		// Scenes
		public static void RegisterScene(string name, Action builder)
		{
			_scenes[name] = builder;
		}

		public static void RequestLoad(string name)
		{
			_pendingLoad = name;
		}

		public static void Build(Action builder)
		{
			List<GameObject> built = new List<GameObject>();
			_built = built;
			try
			{
				builder();
			}
			finally
			{
				_built = null;
			}
			WakeAll(built);
		}

		public static void LoadNow(string name)
		{
			Action builder;
			if (!_scenes.TryGetValue(name, out builder))
			{
				Debug.LogError("Level '" + name + "' (-1) couldn't be loaded because it has not been added to the build settings.");
				return;
			}
			Debug.Log("Loading scene " + name);
			foreach (GameObject go in SceneObjects())
			{
				if (!go.transform.root.gameObject._keep)
					DestroyNow(go);
			}
			_toDestroy.Clear();
			Build(builder);
			Application._loadedLevelName = name;
			foreach (GameObject go in SceneObjects())
			{
				// Unlike Unity, which also sends OnLevelWasLoaded to the new scene's scripts, this
				// stub sends it only to kept objects and their children, and always passes 0
				// rather than the loaded level's index.
				if (go._keep)
					SendToTree(go, "OnLevelWasLoaded", 0);
			}
		}

		static void SendToTree(GameObject go, string name, object value)
		{
			SendMessage(go, name, value, false);
			foreach (Transform child in go.transform.ChildrenCopy())
				SendToTree(child.gameObject, name, value);
		}

		// One frame of 1/60 s, in Unity's order.
		public static void Frame()
		{
			Time._unscaled += FrameTime;
			Time._frameCount++;
			float dt = FrameTime * Time.timeScale;
			Input.BeginFrame();

			List<Action> posted = new List<Action>(_posted);
			_posted.Clear();
			foreach (Action a in posted)
				a();

			RunStarts();

			_fixedTime += dt;
			while (_fixedTime >= FixedStep)
			{
				_fixedTime -= FixedStep;
				Time._deltaTime = FixedStep;
				CallAll("FixedUpdate");
				Physics.Step(FixedStep);
			}

			Time._deltaTime = dt;
			Time._time += dt;

			RunStarts();
			CallAll("Update");
			RunCoroutines(false);
			foreach (Action tick in new List<Action>(tickers))
				tick();
			foreach (GameObject go in SceneObjects())
			{
				if (!Running(go))
					continue;
				foreach (Component c in new List<Component>(go._components))
				{
					if (!(c is MonoBehaviour))
						c.EngineUpdate(dt);
				}
			}
			CallAll("LateUpdate");
			RunCoroutines(true);
			Input.EndFrame();

			foreach (Object o in new List<Object>(_toDestroy))
				DestroyNow(o);
			_toDestroy.Clear();

			if (_pendingLoad != null)
			{
				string name = _pendingLoad;
				_pendingLoad = null;
				LoadNow(name);
			}
		}
	}
}
