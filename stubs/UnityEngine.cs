// Stand-in for the Unity engine (UnityEngine and UnityEngine.UI of the 4.6 era): only the members the
// scripts call, plus Engine.Frame, the one call the host makes per frame. It renders, plays and
// simulates nothing; it runs the scripts headless on the .NET SDK.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {

	/// <summary>The current scene and its frames: Start once, then Update, then the coroutines.</summary>
	public static class Engine {
		public static List<GameObject> objects = new List<GameObject>();

		public static void Frame(float dt) {
			Time.deltaTime = dt * Time.timeScale;
			Time.now += Time.deltaTime;
			var live = Behaviours();
			// Only Start and Update are called; Unity would also call Awake and OnEnable when a
			// script is added, which never happens here.
			foreach (var b in live) if (b.Live && !b.started) { b.started = true; b.Call("Start"); }
			foreach (var b in live) if (b.Live && b.started) b.Call("Update");
			// A coroutine resumes as soon as the clock reaches its wake time, so one that yields
			// null, or one started during this frame's Update, steps again within the same Frame
			// call. Unity resumes it no sooner than the next frame.
			foreach (var b in Behaviours()) b.Resume();
			Input.down.Clear();
		}

		static List<MonoBehaviour> Behaviours() {
			return objects.SelectMany(g => g.components.OfType<MonoBehaviour>()).Where(b => b.Live).ToList();
		}
	}

	public class Object {
		public string name;

		public static Object FindObjectOfType(Type type) {
			return Engine.objects.Where(g => g.activeSelf).SelectMany(g => g.components).FirstOrDefault(type.IsInstanceOfType);
		}
	}

	public class GameObject : Object {
		public string tag = "Untagged";
		public Transform transform;
		internal List<Component> components = new List<Component>();
		bool active = true;

		public GameObject(string name) {
			this.name = name;
			transform = AddComponent<Transform>();
			Engine.objects.Add(this);
		}

		public bool activeSelf { get { return active; } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }

		public void SetActive(bool value) {
			active = value;
			if (!value) foreach (var b in components.OfType<MonoBehaviour>()) b.StopAllCoroutines();
		}

		public T GetComponent<T>() where T : Component { return components.OfType<T>().FirstOrDefault(); }

		public T AddComponent<T>() where T : Component, new() {
			var c = new T { gameObject = this };
			components.Add(c);
			return c;
		}

		/// <summary>Calls the named method on every script of this object, as Unity's physics calls OnCollisionEnter.</summary>
		public void SendMessage(string methodName, object value) {
			// A method name with no match is skipped silently here, whereas Unity's SendMessage
			// logs an error by default.
			foreach (var b in components.OfType<MonoBehaviour>().ToList()) b.Call(methodName, value);
		}
	}

	public class Component : Object {
		public GameObject gameObject;
		public Transform transform { get { return gameObject.transform; } }
		public T GetComponent<T>() where T : Component { return gameObject.GetComponent<T>(); }
	}

	public class Behaviour : Component {
		public bool enabled = true;
		internal bool Live { get { return enabled && gameObject.activeSelf; } }
	}

	public class MonoBehaviour : Behaviour {
		class Routine { public IEnumerator run; public double wake; }
		List<Routine> routines = new List<Routine>();
		internal bool started;

		MethodInfo Method(string name) { return GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic); }

		internal void Call(string method, params object[] args) {
			var m = Method(method);
			if (m != null) m.Invoke(this, m.GetParameters().Length == 0 ? null : args);
		}

		public void StartCoroutine(string methodName) { StartCoroutine((IEnumerator)Method(methodName).Invoke(this, null)); }

		public void StartCoroutine(IEnumerator routine) {
			var r = new Routine { run = routine };
			routines.Add(r);
			Step(r);
		}

		public void StopAllCoroutines() { routines.Clear(); }

		void Step(Routine r) {
			if (!r.run.MoveNext()) { routines.Remove(r); return; }
			var wait = r.run.Current as WaitForSeconds;
			r.wake = Time.now + (wait == null ? 0 : wait.seconds);
		}

		internal void Resume() {
			foreach (var r in routines.ToList()) if (routines.Contains(r) && Time.now >= r.wake) Step(r);
		}
	}

	public class WaitForSeconds {
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public static class Time {
		internal static double now;
		public static float deltaTime;
		public static float timeScale = 1;
		public static float time { get { return (float)now; } }
	}

	public struct Vector3 {
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public float magnitude { get { return (float)Math.Sqrt(x * x + y * y + z * z); } }
		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }

		public static Vector3 MoveTowards(Vector3 current, Vector3 target, float maxDistanceDelta) {
			var to = target - current;
			float d = to.magnitude;
			return d <= maxDistanceDelta || d == 0 ? target : current + to * (maxDistanceDelta / d);
		}
	}

	public class Transform : Component {
		public Vector3 position;
		public Vector3 forward = new Vector3(0, 0, 1);

		public void LookAt(Transform target) {
			var to = target.position - position;
			if (to.magnitude > 0) forward = to * (1 / to.magnitude);
		}
	}

	public enum RigidbodyConstraints { None = 0, FreezeAll = 126 }
	public class Rigidbody : Component { public RigidbodyConstraints constraints; }
	public class Collision { public GameObject gameObject; }

	public class Animation : Behaviour {
		string playing;
		public void Play(string animation) { playing = animation; }
		public bool IsPlaying(string animation) { return playing == animation; }
	}

	public class NavMeshAgent : Behaviour { public Vector3 destination; }
	public class Canvas : Behaviour { }
	public class AudioClip : Object { }

	public class AudioSource : Behaviour {
		public AudioClip clip;
		public float volume = 1;
		public bool loop;
		public bool isPlaying { get; private set; }
		/// <summary>
		/// isPlaying stays true until Stop, even for a clip that does not loop; in Unity it turns
		/// false when such a clip ends.
		/// </summary>
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
	}

	public static class Mathf {
		public static int FloorToInt(float f) { return (int)Math.Floor(f); }
	}

	public enum KeyCode { Escape }

	public static class Input {
		internal static HashSet<KeyCode> down = new HashSet<KeyCode>();
		public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
		/// <summary>The host's part: the key is down during the next frame only.</summary>
		public static void Press(KeyCode key) { down.Add(key); }
	}

	public static class PlayerPrefs {
		/// <summary>
		/// Values live in memory only and are lost when the process ends, unlike Unity, which keeps
		/// them on disk.
		/// </summary>
		static Dictionary<string, int> ints = new Dictionary<string, int>();
		public static int GetInt(string key) { int v; return ints.TryGetValue(key, out v) ? v : 0; }
		public static void SetInt(string key, int value) { ints[key] = value; }
	}

	public static class Debug {
		public static void Log(object message) { Console.WriteLine(message); }
		public static void LogError(object message) { Console.Error.WriteLine(message); }
	}

	public enum ScreenOrientation { Portrait, LandscapeLeft }
	public static class Screen { public static ScreenOrientation orientation; }

	public enum RuntimePlatform { LinuxPlayer, Android }

	public static class Application {
		public static RuntimePlatform platform = RuntimePlatform.LinuxPlayer;
		public static bool isEditor;
		public static int loadedLevel;
		public static string loadedLevelName;
		/// <summary>The host's part: builds the scene of that name.</summary>
		public static Action<string> levelLoaded;
		static List<string> scenes = new List<string>();

		/// <summary>
		/// The index counts scenes in the order this process first loaded them, not the build
		/// settings order Unity uses.
		/// </summary>
		public static void LoadLevel(int index) { LoadLevel(scenes[index]); }

		/// <summary>Ends the current scene's objects, then lets the host build the new scene.</summary>
		public static void LoadLevel(string name) {
			// Old objects are only deactivated, not destroyed as Unity does.
			foreach (var g in Engine.objects) g.SetActive(false);
			Engine.objects.Clear();
			if (!scenes.Contains(name)) scenes.Add(name);
			loadedLevel = scenes.IndexOf(name);
			loadedLevelName = name;
			if (levelLoaded != null) levelLoaded(name);
		}

		public static void OpenURL(string url) { Console.WriteLine("OpenURL " + url); }
	}
}

namespace UnityEngine.UI {
	public class Text : Behaviour { public string text; }
}
