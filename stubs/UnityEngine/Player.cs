// Stand-in for the Unity engine (UnityEngine): the player that hosts the scripts (frame loop, messages, coroutines, invokes, scenes), time and input.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
	public static class Player
	{
		internal class Invocation
		{
			public MonoBehaviour owner;
			public string name;
			public float at, rate;
			public bool done;
		}

		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Component> components = new List<Component>();
		internal static readonly List<Coroutine> routines = new List<Coroutine>();
		internal static readonly List<Invocation> invokes = new List<Invocation>();
		internal static readonly List<KeyValuePair<Object, float>> doomed = new List<KeyValuePair<Object, float>>();
		internal static int assetDepth, loading;
		internal static bool quit;
		static readonly Dictionary<int, Action> scenes = new Dictionary<int, Action>();
		static readonly Dictionary<string, Func<GameObject>> prefabs = new Dictionary<string, Func<GameObject>>();
		static readonly Dictionary<Tuple<Type, string, bool>, MethodInfo> methods = new Dictionary<Tuple<Type, string, bool>, MethodInfo>();
		static List<MonoBehaviour> pendingAwake = new List<MonoBehaviour>();
		static int frame, nextScene = -1;
		static bool inEndOfFrame;

		public static void RegisterScene(int index, Action build) { scenes[index] = build; }
		public static void RegisterPrefab(string path, Func<GameObject> build) { prefabs[path] = build; }

		public static IEnumerable<GameObject> Roots { get { return objects.FindAll(o => !o.destroyed && o.transform.parent == null); } }

		public static void KeyPress(KeyCode key) { Input.keys.Add(key); }
		public static void MouseDown(float x, float y) { MouseMove(x, y); Input.down = Input.held = true; }
		public static void MouseMove(float x, float y) { Input.mouse = new Vector3(x, y, 0f); }
		public static void MouseUp(float x, float y) { MouseMove(x, y); Input.up = true; Input.held = false; }

		// Loads scene 0, then runs frames until Application.Quit.
		public static void Run(Action onFrame)
		{
			Stopwatch clock = Stopwatch.StartNew();
			LoadScene(0);
			while (!quit) {
				float now = (float)clock.Elapsed.TotalSeconds;
				Time.deltaTime = now - Time.time;
				Time.time = now;
				frame++;
				foreach (MonoBehaviour b in Behaviours()) TryStart(b);
				try { onFrame(); } catch (Exception e) { Console.WriteLine(e); }
				Physics.Step();
				foreach (MonoBehaviour b in Behaviours()) {
					TryStart(b);
					if (Live(b)) Call(b, "Update", null);
				}
				RunInvokes();
				RunRoutines(false);
				RunRoutines(true);
				List<KeyValuePair<Object, float>> due = doomed.FindAll(d => d.Value <= Time.time);
				doomed.RemoveAll(d => d.Value <= Time.time);
				foreach (KeyValuePair<Object, float> d in due) DestroyNow(d.Key);
				Input.keys.Clear();
				Input.down = Input.up = false;
				if (nextScene >= 0) LoadScene(nextScene);
				double rest = 1.0 / (Application.targetFrameRate > 0 ? Application.targetFrameRate : 30) - (clock.Elapsed.TotalSeconds - now);
				if (rest > 0) Thread.Sleep((int)(rest * 1000));
			}
			foreach (MonoBehaviour b in Behaviours())
				if (b.awoken) Call(b, "OnApplicationQuit", null);
			foreach (GameObject go in objects.ToArray()) DestroyNow(go);
		}

		internal static bool HasScene(int index) { return scenes.ContainsKey(index); }
		internal static void RequestScene(int index) { nextScene = index; }

		// Destroys every root not kept by DontDestroyOnLoad, then builds the scene; Awake runs after the build.
		static void LoadScene(int index)
		{
			nextScene = -1;
			foreach (GameObject go in objects.ToArray())
				if (go.transform.parent == null && !go.persistent) DestroyNow(go);
			Action build;
			if (!scenes.TryGetValue(index, out build)) return;
			loading++;
			try { build(); } catch (Exception e) { Console.WriteLine(e); }
			EndLoad();
		}

		// A prefab builder's objects are assets: outside the scene, never awake.
		internal static GameObject BuildPrefab(string path)
		{
			Func<GameObject> build;
			if (!prefabs.TryGetValue(path, out build)) return null;
			assetDepth++;
			try { return build(); } finally { assetDepth--; }
		}

		static List<MonoBehaviour> Behaviours()
		{
			List<MonoBehaviour> l = new List<MonoBehaviour>();
			foreach (Component c in components)
				if (c is MonoBehaviour) l.Add((MonoBehaviour)c);
			return l;
		}

		static bool Live(MonoBehaviour b) { return !b.destroyed && b.awoken && b.gameObject.activeInHierarchy; }

		static void TryStart(MonoBehaviour b)
		{
			if (!Live(b) || b.started) return;
			b.started = true;
			StartRoutine(b, Call(b, "Start", null) as IEnumerator, null);
		}

		internal static void Awaken(MonoBehaviour b)
		{
			if (loading > 0) pendingAwake.Add(b);
			else TryAwake(b);
		}

		static void TryAwake(MonoBehaviour b)
		{
			if (b.awoken || b.destroyed || !b.gameObject.activeInHierarchy) return;
			b.awoken = true;
			Call(b, "Awake", null);
		}

		internal static void EndLoad()
		{
			if (--loading > 0) return;
			List<MonoBehaviour> list = pendingAwake;
			pendingAwake = new List<MonoBehaviour>();
			foreach (MonoBehaviour b in list) TryAwake(b);
		}

		// An object became active: scripts below it that never woke up do so now.
		internal static void Activated(GameObject go)
		{
			if (go.isAsset || !go.activeInHierarchy) return;
			foreach (MonoBehaviour b in go.GetComponentsInChildren<MonoBehaviour>())
				if (!b.awoken) Awaken(b);
		}

		// Calls a script's message (private or inherited too); an exception is logged, as Unity does.
		internal static object Call(MonoBehaviour b, string name, object arg)
		{
			MethodInfo m = FindMethod(b.GetType(), name, arg != null);
			if (m == null) return null;
			try {
				return m.Invoke(b, m.GetParameters().Length == 0 ? null : new object[] { arg });
			}
			catch (Exception e) {
				Console.WriteLine(e is TargetInvocationException ? e.InnerException : e);
				return null;
			}
		}

		static MethodInfo FindMethod(Type type, string name, bool withArg)
		{
			Tuple<Type, string, bool> key = Tuple.Create(type, name, withArg);
			MethodInfo found;
			if (methods.TryGetValue(key, out found)) return found;
			for (Type t = type; found == null && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					int n = m.GetParameters().Length;
					if (m.Name != name || n > 1 || m.IsGenericMethod) continue;
					if (found == null || n == (withArg ? 1 : 0)) found = m;
				}
			return methods[key] = found;
		}

		internal static void DestroyNow(Object o)
		{
			if ((object)o == null || o.destroyed) return;
			GameObject go = o as GameObject;
			Component c = o as Component;
			if (go != null) {
				foreach (Transform t in go.transform.children.ToArray()) DestroyNow(t.gameObject);
				go.destroyed = true;
				foreach (Component k in go.components.ToArray()) Remove(k);
				go.transform.Link(null);
				objects.Remove(go);
			}
			else if (c == null) o.destroyed = true;
			else if (!(c is Transform)) Remove(c);
		}

		static void Remove(Component c)
		{
			MonoBehaviour b = c as MonoBehaviour;
			if (b != null && b.awoken) Call(b, "OnDestroy", null);
			c.destroyed = true;
			c.gameObject.components.Remove(c);
			components.Remove(c);
		}

		static void RunInvokes()
		{
			foreach (Invocation i in invokes.ToArray()) {
				if (i.done || i.at > Time.time) continue;
				if (i.owner.destroyed) { i.done = true; continue; }
				if (i.rate >= 0f) i.at += i.rate;
				else i.done = true;
				Call(i.owner, i.name, null);
			}
			invokes.RemoveAll(i => i.done);
		}

		internal static Coroutine StartRoutine(MonoBehaviour owner, IEnumerator routine, string name)
		{
			if (routine == null) return null;
			Coroutine c = new Coroutine { owner = owner, routine = routine, name = name };
			routines.Add(c);
			Step(c);
			return c;
		}

		// Runs a coroutine to its next yield: null or anything else waits a frame, WaitForSeconds its time,
		// WaitForEndOfFrame the end of this frame.
		static void Step(Coroutine c)
		{
			bool more;
			try { more = c.routine.MoveNext(); }
			catch (Exception e) { Console.WriteLine(e); more = false; }
			if (!more) { c.done = true; return; }
			object y = c.routine.Current;
			WaitForSeconds w = y as WaitForSeconds;
			c.endOfFrame = y is WaitForEndOfFrame;
			c.readyFrame = c.endOfFrame && !inEndOfFrame ? frame : frame + 1;
			c.waitUntil = w != null ? Time.time + w.seconds : 0f;
		}

		static void RunRoutines(bool endOfFrame)
		{
			inEndOfFrame = endOfFrame;
			foreach (Coroutine c in routines.ToArray()) {
				if (c.done || c.endOfFrame != endOfFrame) continue;
				if (c.owner.destroyed || !c.owner.gameObject.activeInHierarchy) c.done = true;
				else if (c.readyFrame <= frame && c.waitUntil <= Time.time) Step(c);
			}
			routines.RemoveAll(c => c.done);
			inEndOfFrame = false;
		}
	}

	public sealed class Time
	{
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
		static readonly System.Diagnostics.Stopwatch clock = System.Diagnostics.Stopwatch.StartNew();
		public static float realtimeSinceStartup { get { return (float)clock.Elapsed.TotalSeconds; } }
	}

	// Fed by Player.KeyPress/MouseDown/MouseMove/MouseUp; presses and releases last one frame.
	public sealed class Input
	{
		internal static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
		internal static bool down, up, held;
		internal static Vector3 mouse;

		public static bool GetKeyDown(KeyCode key) { return keys.Contains(key); }
		/// <summary>
		/// Only the left button (0) is ever reported here, and the same holds for the Down and Up
		/// checks below, whereas Unity also reports the right and middle buttons.
		/// </summary>
		public static bool GetMouseButton(int button) { return button == 0 && held; }
		public static bool GetMouseButtonDown(int button) { return button == 0 && down; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && up; }
		/// <summary>
		/// The index is ignored and the touch is placed at the mouse position, whereas Unity gives
		/// the touch with that index.
		/// </summary>
		public static Touch GetTouch(int index) { return new Touch(mouse); }
		public static Vector3 mousePosition { get { return mouse; } }
		/// <summary>
		/// Always 0 in this stub, whereas Unity gives the number of fingers touching the screen.
		/// </summary>
		public static int touchCount { get { return 0; } }
	}

	public struct Touch
	{
		internal Touch(Vector2 position) { this.position = position; }

		public Vector2 position { get; }
	}

	/// <summary>
	/// Only three of Unity's key codes, with the values Unity gives them.
	/// </summary>
	public enum KeyCode
	{
		Escape = 27,
		T = 116,
		W = 119
	}

	public sealed class WaitForSeconds
	{
		internal readonly float seconds;

		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame { }
}

namespace UnityEngine.SceneManagement
{
	/// <summary>
	/// In this stub, an index with no registered scene still destroys every root not kept by
	/// DontDestroyOnLoad and builds nothing, whereas Unity reports an error and keeps the current
	/// scene.
	/// </summary>
	public class SceneManager
	{
		// As in Unity, the scene is swapped at the end of the frame.
		public static void LoadScene(int sceneBuildIndex) { Player.RequestScene(sceneBuildIndex); }
	}
}
