// Stand-in for the Unity engine (UnityEngine): the player loop that the host program drives.
// Unity itself is not here; a host (the example program, the tests) creates the scene's objects,
// feeds input and calls Step once per frame. Messages are found by name, as Unity does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class EngineHost
	{
		static readonly List<GameObject> s_sceneObjects = new List<GameObject>();
		static readonly List<ScriptableObject> s_scriptableObjects = new List<ScriptableObject>();
		static readonly List<Coroutine> s_coroutines = new List<Coroutine>();
		static readonly List<KeyValuePair<Object, float>> s_destroyQueue = new List<KeyValuePair<Object, float>>();
		static readonly Dictionary<Type, Dictionary<string, MethodInfo[]>> s_methods = new Dictionary<Type, Dictionary<string, MethodInfo[]>>();
		static readonly List<string> s_levelNames = new List<string>();
		static readonly List<KeyValuePair<AsyncOperation, int>> s_additiveLoads = new List<KeyValuePair<AsyncOperation, int>>();
		static int s_pendingLevel = -1;
		static float s_fixedAccumulator;

		/// <summary>Raised after a level's old objects are gone and before OnLevelWasLoaded: the host builds the level's objects here (a level with no builder loads empty).</summary>
		public static event Action<int, string> LevelLoading;

		/// <summary>The scenes of the build, by index (the build settings). A level loaded by an unknown name is added at the end.</summary>
		public static List<string> LevelNames { get { return s_levelNames; } }

		/// <summary>True once Application.Quit was called.</summary>
		public static bool QuitRequested { get; private set; }

		internal static List<GameObject> SceneObjects { get { return s_sceneObjects; } }
		internal static List<ScriptableObject> ScriptableObjects { get { return s_scriptableObjects; } }

		// ----- what the host calls -----

		/// <summary>Makes a prefab: a GameObject that is an asset, outside the scene, that gets no messages until it is instantiated.</summary>
		public static GameObject CreatePrefab(string name)
		{
			return new GameObject(name, false);
		}

		/// <summary>Runs one frame of deltaTime unscaled seconds.</summary>
		public static void Step(float deltaTime)
		{
			Time.BeginFrame(deltaTime);
			Input.BeginFrame();

			RunPendingStarts();
			s_fixedAccumulator += Time.deltaTime;
			int steps = 0;
			while (s_fixedAccumulator >= Time.fixedDeltaTime && steps < 10)
			{
				s_fixedAccumulator -= Time.fixedDeltaTime;
				steps++;
				Time.BeginFixedStep();
				RunPendingStarts();
				DispatchAll("FixedUpdate");
				Physics.Simulate(Time.fixedDeltaTime);
				Time.EndFixedStep();
			}
			// The maximumDeltaTime cap still applies here. On top of it, at most ten fixed steps
			// run per frame, and any time still owed is dropped. Unity sets no such count limit.
			if (steps == 10)
				s_fixedAccumulator = 0f;

			RunPendingStarts();
			DispatchAll("Update");
			ResumeCoroutines(false);
			Animator.AdvanceAll(Time.deltaTime);
			foreach (Animator animator in Object.FindObjectsOfType<Animator>())
				if (animator.enabled)
					foreach (Component c in animator.gameObject.m_components.ToArray())
						if (c is MonoBehaviour && ((MonoBehaviour)c).enabled && !c.m_destroyed)
							SendMessageTo((MonoBehaviour)c, "OnAnimatorMove", null);
			RunPendingStarts();
			DispatchAll("LateUpdate");
			GUI.BeginFrame();
			// OnGUI is called once per frame here. Unity calls it at least for layout and repaint,
			// and once more for each input event.
			DispatchAll("OnGUI");
			ResumeCoroutines(true);
			ProcessDestroyQueue();
			ProcessLevelLoads();
		}

		/// <summary>Runs frames of frameTime seconds until seconds have passed or the game quits.</summary>
		public static void Run(float seconds, float frameTime)
		{
			for (float t = 0f; t < seconds - frameTime * 0.5f && !QuitRequested; t += frameTime)
				Step(frameTime);
		}

		/// <summary>Destroys every object and resets time, input and levels, as a fresh start of the player.</summary>
		public static void Reset()
		{
			foreach (GameObject go in s_sceneObjects.ToArray())
				if (!go.m_destroyed && go.transform.parent == null)
					DestroyNow(go);
			s_sceneObjects.Clear();
			s_scriptableObjects.Clear();
			s_coroutines.Clear();
			s_destroyQueue.Clear();
			s_additiveLoads.Clear();
			s_levelNames.Clear();
			s_pendingLevel = -1;
			s_fixedAccumulator = 0f;
			LevelLoading = null;
			QuitRequested = false;
			Application.ResetState();
			Time.ResetState();
			Input.ResetState();
			Physics.ResetState();
			Screen.ResetState();
		}

		// ----- input, fed by the host -----

		public static void SetKey(KeyCode key, bool down) { Input.SetKey(key, down); }
		public static void SetButton(string name, bool down) { Input.SetButton(name, down); }
		/// <summary>Holds an axis ("Horizontal", "Mouse Y", ...) at a value from -1 to 1 until it is set again.</summary>
		public static void SetAxis(string name, float value) { Input.SetAxis(name, value); }
		/// <summary>Types text in the next frame: the text field being drawn takes it.</summary>
		public static void TypeText(string text) { Input.TypeText(text); }
		public static void SetJoystickNames(params string[] names) { Input.SetJoystickNames(names); }

		/// <summary>Clicks the immediate-mode GUI control that shows this text, in the next frame's OnGUI.</summary>
		public static void Click(string text) { GUI.Click(text); }

		/// <summary>The texts the immediate-mode GUI drew in the last frame.</summary>
		public static IList<string> GuiTexts { get { return GUI.Drawn.AsReadOnly(); } }

		// ----- scene bookkeeping -----

		internal static void RegisterSceneObject(GameObject go)
		{
			go.m_inScene = true;
			s_sceneObjects.Add(go);
		}

		internal static void RegisterScriptableObject(ScriptableObject so)
		{
			s_scriptableObjects.Add(so);
		}

		internal static Type FindType(string name)
		{
			foreach (Assembly asm in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type t = asm.GetType(name, false);
				if (t != null)
					return t;
			}
			foreach (Assembly asm in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type[] types;
				try { types = asm.GetTypes(); }
				catch (ReflectionTypeLoadException e) { types = e.Types; }
				foreach (Type t in types)
					if (t != null && t.Name == name)
						return t;
			}
			return null;
		}

		// ----- activation -----

		internal static void Awaken(Component c)
		{
			Behaviour b = c as Behaviour;
			if (b == null || b.m_destroyed)
				return;
			if (!b.m_awoken)
			{
				b.m_awoken = true;
				Dispatch(b, "Awake");
			}
			if (b.enabled && !b.m_destroyed && b.gameObject.activeInHierarchy)
				Dispatch(b, "OnEnable");
		}

		internal static void Activate(GameObject go)
		{
			if (!go.m_inScene || !go.activeInHierarchy)
				return;
			foreach (Component c in go.m_components.ToArray())
				Awaken(c);
			foreach (Transform child in go.transform.Children.ToArray())
				Activate(child.gameObject);
		}

		internal static void Deactivate(GameObject go)
		{
			if (!go.m_inScene)
				return;
			foreach (Component c in go.m_components.ToArray())
			{
				Behaviour b = c as Behaviour;
				if (b != null && b.m_awoken && b.enabled && !b.m_destroyed)
					Dispatch(b, "OnDisable");
				if (c is MonoBehaviour)
					StopCoroutines((MonoBehaviour)c);
			}
			foreach (Transform child in go.transform.Children.ToArray())
				if (child.gameObject.activeSelf)
					Deactivate(child.gameObject);
		}

		// ----- messages -----

		static MethodInfo[] FindMethods(Type type, string name)
		{
			Dictionary<string, MethodInfo[]> byName;
			if (!s_methods.TryGetValue(type, out byName))
				s_methods[type] = byName = new Dictionary<string, MethodInfo[]>();
			MethodInfo[] found;
			if (byName.TryGetValue(name, out found))
				return found;
			List<MethodInfo> list = new List<MethodInfo>();
			for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (m.Name != name || m.GetParameters().Length > 1 || m.IsGenericMethodDefinition)
						continue;
					bool overridden = false;
					foreach (MethodInfo seen in list)
						if (seen.GetBaseDefinition() == m.GetBaseDefinition() || SameSignature(seen, m))
							overridden = true;
					if (!overridden)
						list.Add(m);
				}
			}
			found = list.ToArray();
			byName[name] = found;
			return found;
		}

		static bool SameSignature(MethodInfo a, MethodInfo b)
		{
			ParameterInfo[] pa = a.GetParameters(), pb = b.GetParameters();
			return pa.Length == pb.Length && (pa.Length == 0 || pa[0].ParameterType == pb[0].ParameterType);
		}

		static object Invoke(object target, MethodInfo m, object[] args)
		{
			try
			{
				return m.Invoke(target, args);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException ?? e);
			}
			catch (Exception e)
			{
				Debug.LogException(e);
			}
			return null;
		}

		/// <summary>Calls a parameterless message (Awake, Start, Update, ...) on one object.</summary>
		internal static void Dispatch(Object target, string name)
		{
			foreach (MethodInfo m in FindMethods(target.GetType(), name))
			{
				if (m.GetParameters().Length != 0)
					continue;
				object result = Invoke(target, m, null);
				IEnumerator routine = result as IEnumerator;
				if (routine != null && target is MonoBehaviour)
					StartCoroutine((MonoBehaviour)target, routine);
				return;
			}
		}

		/// <summary>Calls a message with at most one argument, as SendMessage does; false when the object has no such method.</summary>
		internal static bool SendMessageTo(MonoBehaviour target, string name, object value)
		{
			MethodInfo chosen = null;
			foreach (MethodInfo m in FindMethods(target.GetType(), name))
			{
				ParameterInfo[] ps = m.GetParameters();
				if (ps.Length == 1 && (value == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(value)))
				{
					chosen = m;
					break;
				}
				if (ps.Length == 0 && chosen == null)
					chosen = m;
			}
			if (chosen == null)
				return false;
			object result = Invoke(target, chosen, chosen.GetParameters().Length == 1 ? new object[] { value } : null);
			IEnumerator routine = result as IEnumerator;
			if (routine != null && target.gameObject.activeInHierarchy)
				StartCoroutine(target, routine);
			return true;
		}

		static List<Behaviour> LiveBehaviours()
		{
			List<Behaviour> result = new List<Behaviour>();
			foreach (GameObject go in s_sceneObjects.ToArray())
			{
				if (go.m_destroyed || !go.activeInHierarchy)
					continue;
				foreach (Component c in go.m_components)
				{
					Behaviour b = c as Behaviour;
					if (b != null && b.m_awoken && b.enabled && !b.m_destroyed)
						result.Add(b);
				}
			}
			return result;
		}

		static void DispatchAll(string name)
		{
			foreach (Behaviour b in LiveBehaviours())
				if (b.m_started && !b.m_destroyed && b.enabled && b.gameObject.activeInHierarchy)
					Dispatch(b, name);
		}

		/// <summary>Sends a message with one argument to every live script (OnLevelWasLoaded, OnApplicationPause, ...).</summary>
		internal static void BroadcastAll(string name, object value)
		{
			foreach (Behaviour b in LiveBehaviours())
				if (b is MonoBehaviour && !b.m_destroyed)
					SendMessageTo((MonoBehaviour)b, name, value);
		}

		static void RunPendingStarts()
		{
			foreach (Behaviour b in LiveBehaviours())
			{
				if (b.m_started || b.m_destroyed || !b.enabled || !b.gameObject.activeInHierarchy)
					continue;
				b.m_started = true;
				Dispatch(b, "Start");
			}
		}

		// ----- coroutines -----

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			Coroutine co = new Coroutine(owner, routine);
			s_coroutines.Add(co);
			Advance(co);
			return co;
		}

		internal static void StopCoroutines(MonoBehaviour owner)
		{
			foreach (Coroutine co in s_coroutines)
				if (co.m_owner == owner)
					co.m_done = true;
		}

		static void Advance(Coroutine co)
		{
			bool more;
			try
			{
				more = co.m_routine.MoveNext();
			}
			catch (Exception e)
			{
				Debug.LogException(e);
				more = false;
			}
			if (!more)
			{
				co.m_done = true;
				return;
			}
			object wait = co.m_routine.Current;
			IEnumerator nested = wait as IEnumerator;
			if (nested != null)
				wait = StartCoroutine(co.m_owner, nested);
			WaitForSeconds seconds = wait as WaitForSeconds;
			if (seconds != null)
				co.m_resumeTime = Time.time + seconds.m_seconds;
			co.m_waitFor = wait;
		}

		static bool Ready(Coroutine co, bool endOfFrame)
		{
			object wait = co.m_waitFor;
			if (wait is WaitForEndOfFrame)
				return endOfFrame;
			if (endOfFrame)
				return false;
			if (wait is WaitForSeconds)
				return Time.time >= co.m_resumeTime;
			if (wait is Coroutine)
				return ((Coroutine)wait).m_done;
			if (wait is AsyncOperation)
				return ((AsyncOperation)wait).isDone;
			// Any other yielded value resumes at the next pass after Update. That includes null
			// and WaitForFixedUpdate, which Unity resumes after the fixed step instead.
			return true;
		}

		static void ResumeCoroutines(bool endOfFrame)
		{
			foreach (Coroutine co in s_coroutines.ToArray())
			{
				if (co.m_done)
					continue;
				if (co.m_owner.m_destroyed)
				{
					co.m_done = true;
					continue;
				}
				if (Ready(co, endOfFrame))
					Advance(co);
			}
			s_coroutines.RemoveAll(delegate(Coroutine c) { return c.m_done; });
		}

		// ----- destruction -----

		internal static void QueueDestroy(Object obj, float delay)
		{
			if (obj.m_destroyQueued && delay <= 0f)
				return;
			obj.m_destroyQueued = true;
			s_destroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
		}

		static void ProcessDestroyQueue()
		{
			if (s_destroyQueue.Count == 0)
				return;
			List<KeyValuePair<Object, float>> due = s_destroyQueue.FindAll(delegate(KeyValuePair<Object, float> p) { return p.Value <= Time.time; });
			s_destroyQueue.RemoveAll(delegate(KeyValuePair<Object, float> p) { return p.Value <= Time.time; });
			foreach (KeyValuePair<Object, float> pair in due)
				if (!pair.Key.m_destroyed)
					DestroyNow(pair.Key);
		}

		internal static void DestroyNow(Object obj)
		{
			GameObject go = obj as GameObject;
			if (go != null)
			{
				bool wasActive = go.activeInHierarchy;
				DestroyTree(go, wasActive);
				go.transform.SetParentSilently(null);
				return;
			}
			Component c = obj as Component;
			if (c != null)
			{
				// A Transform is left in place without any message. Unity logs an error saying a
				// Transform cannot be destroyed.
				if (c is Transform)
					return;
				DestroyComponent(c, c.gameObject.activeInHierarchy);
				c.gameObject.m_components.Remove(c);
				return;
			}
			if (obj is ScriptableObject)
			{
				Dispatch(obj, "OnDisable");
				Dispatch(obj, "OnDestroy");
				s_scriptableObjects.Remove((ScriptableObject)obj);
			}
			obj.m_destroyed = true;
		}

		static void DestroyTree(GameObject go, bool active)
		{
			foreach (Transform child in go.transform.Children.ToArray())
				DestroyTree(child.gameObject, active && child.gameObject.activeSelf);
			Component[] components = go.m_components.ToArray();
			foreach (Component c in components)
				NotifyDestroy(c, active);
			foreach (Component c in components)
				c.m_destroyed = true;
			go.m_destroyed = true;
			s_sceneObjects.Remove(go);
		}

		static void DestroyComponent(Component c, bool active)
		{
			NotifyDestroy(c, active);
			c.m_destroyed = true;
		}

		// OnDisable and OnDestroy, while the object's other components can still be reached.
		static void NotifyDestroy(Component c, bool active)
		{
			if (c.m_destroyed)
				return;
			Behaviour b = c as Behaviour;
			if (b != null && b.m_awoken && c.gameObject.m_inScene)
			{
				if (active && b.enabled)
					Dispatch(b, "OnDisable");
				Dispatch(b, "OnDestroy");
			}
			if (c is MonoBehaviour)
				StopCoroutines((MonoBehaviour)c);
		}

		// ----- levels -----

		internal static int LevelIndex(string name)
		{
			int index = s_levelNames.IndexOf(name);
			if (index < 0)
			{
				s_levelNames.Add(name);
				index = s_levelNames.Count - 1;
			}
			return index;
		}

		internal static string LevelName(int index)
		{
			while (s_levelNames.Count <= index)
				s_levelNames.Add("Level" + s_levelNames.Count);
			return s_levelNames[index];
		}

		internal static void QueueLevel(int index)
		{
			s_pendingLevel = index;
		}

		internal static AsyncOperation QueueAdditive(int index)
		{
			AsyncOperation op = new AsyncOperation();
			s_additiveLoads.Add(new KeyValuePair<AsyncOperation, int>(op, index));
			return op;
		}

		internal static void RequestQuit()
		{
			if (QuitRequested)
				return;
			QuitRequested = true;
			BroadcastAll("OnApplicationQuit", null);
		}

		static void ProcessLevelLoads()
		{
			if (s_pendingLevel >= 0)
			{
				int level = s_pendingLevel;
				s_pendingLevel = -1;
				foreach (GameObject go in s_sceneObjects.ToArray())
					if (!go.m_destroyed && go.transform.parent == null && !go.m_dontDestroyOnLoad && (go.hideFlags & HideFlags.DontSave) != HideFlags.DontSave)
						DestroyNow(go);
				s_destroyQueue.RemoveAll(delegate(KeyValuePair<Object, float> p) { return p.Key.m_destroyed; });
				Application.SetLoadedLevel(level, LevelName(level));
				if (LevelLoading != null)
					LevelLoading(level, LevelName(level));
				BroadcastAll("OnLevelWasLoaded", level);
			}
			foreach (KeyValuePair<AsyncOperation, int> load in s_additiveLoads.ToArray())
			{
				AsyncOperation op = load.Key;
				// Every additive load takes two frames. In the first, progress is set to 0.9 and
				// nothing else happens. In a later frame, once allowSceneActivation is true, the
				// level is built at once. In Unity, progress follows the real load and stays at
				// 0.9 only while activation is held back.
				if (op.m_progress < 0.9f)
				{
					op.m_progress = 0.9f;
					continue;
				}
				if (!op.allowSceneActivation)
					continue;
				s_additiveLoads.Remove(load);
				if (LevelLoading != null)
					LevelLoading(load.Value, LevelName(load.Value));
				op.m_progress = 1f;
				op.m_isDone = true;
				BroadcastAll("OnLevelWasLoaded", load.Value);
			}
		}
	}
}
