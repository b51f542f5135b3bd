//stand-in for the Unity engine: only the members the game calls, and Engine, the host's side
//(the loaded scene, the levels' builders, the keys and the frames); it draws and simulates nothing
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {

	public class Object {
		public string name;
		/// <summary>
		/// Only a null check here; Unity also gives false for an object that has been destroyed.
		/// </summary>
		public static implicit operator bool(Object o) { return o != null; }
		/// <summary>
		/// Only a GameObject leaves the scene here; a component passed in stays where it is,
		/// whereas Unity destroys it.
		/// </summary>
		public static void DestroyImmediate(Object o) { Engine.scene.Remove(o as GameObject); }
	}

	public class GameObject : Object {
		public bool active = true;
		public Transform transform = new Transform();
		internal List<Component> components = new List<Component>();
		public GameObject(string name) { this.name = name; Engine.scene.Add(this); }
		public static GameObject Find(string name) { return Engine.scene.Find(g => g.active && g.name == name); }
		public Component AddComponent(Type type) {
			Component c = (Component)Activator.CreateInstance(type);
			c.gameObject = this;
			components.Add(c);
			c.Call("Awake", null);
			return c;
		}
		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public T GetComponent<T>() where T : Component { return components.OfType<T>().FirstOrDefault(); }
		public Component GetComponent(string type) { return components.Find(c => c.GetType().Name == type); }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		//calls the method, private too, on each component that has one
		public void SendMessage(string method, object value) { foreach (Component c in components.ToList()) c.Call(method, value); }
	}

	public class Component : Object {
		public GameObject gameObject;
		public Rigidbody rigidbody { get { return gameObject.rigidbody; } }
		public AudioSource audio { get { return gameObject.GetComponent<AudioSource>(); } }
		public Animation animation { get { return gameObject.GetComponent<Animation>(); } }
		internal void Call(string method, object value) {
			MethodInfo m = GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (m != null) m.Invoke(this, m.GetParameters().Length > 0 ? new[] { value } : null);
		}
	}

	public class Behaviour : Component { public bool enabled = true; }
	public class MonoBehaviour : Behaviour {
		internal bool started;
		public void StartCoroutine(IEnumerator routine) { Engine.Run(routine); }
	}
	public class Transform { public Vector3 localScale = new Vector3(1, 1, 1); }
	public class Renderer : Behaviour {}
	public class Halo : Behaviour {}
	public class Animation : Behaviour {}
	public class Collider : Component {}
	/// <summary>
	/// Velocity moves nothing in this stub, unlike Unity, where the physics step moves the body by
	/// it.
	/// </summary>
	public class Rigidbody : Component { public Vector3 velocity; }
	public class AudioClip : Object {}
	public class AudioSource : Behaviour {
		public AudioClip clip;
		public void Play() { PlayOneShot(clip); }
		//the device's sound: the clip's name on the console
		public void PlayOneShot(AudioClip clip) { if (AudioListener.volume > 0) Console.WriteLine("sound: " + clip.name); }
	}
	public static class AudioListener { public static float volume = 1; }

	public struct Vector3 {
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 zero { get { return new Vector3(); } }
		public float magnitude { get { return (float)Math.Sqrt(x * x + y * y + z * z); } }
	}

	public class WaitForSeconds { internal float left; public WaitForSeconds(float seconds) { left = seconds; } }
	public static class Debug { public static void Log(object message) { Console.WriteLine(message); } }
	public static class PlayerPrefs {
		static Dictionary<string, int> prefs = new Dictionary<string, int>();
		public static bool HasKey(string key) { return prefs.ContainsKey(key); }
		public static int GetInt(string key) { return prefs.GetValueOrDefault(key); }
		public static void SetInt(string key, int value) { prefs[key] = value; }
		public static void DeleteAll() { prefs.Clear(); }
	}
	public enum KeyCode { P, Escape }
	public static class Input { public static bool GetKeyDown(KeyCode key) { return Engine.keys.Contains(key); } }
	public static class Time { public static float timeScale = 1, deltaTime; }
	public static class Application {
		public static string loadedLevelName;
		internal static string next;
		//the level is built at the start of the next frame
		public static void LoadLevel(string name) { next = name; }
	}

	public static class Engine {
		internal static List<GameObject> scene = new List<GameObject>();
		internal static List<IEnumerator> routines = new List<IEnumerator>();
		internal static HashSet<KeyCode> keys = new HashSet<KeyCode>();
		public static Dictionary<string, Action> levels = new Dictionary<string, Action>();
		//the key is down in the next frame
		public static void Press(KeyCode key) { keys.Add(key); }
		internal static void Run(IEnumerator routine) { if (routine.MoveNext()) routines.Add(routine); }
		//one frame: the pending level, Start once for each new script, Update, then the coroutines whose wait is over
		public static void Frame(float seconds) {
			if (Application.next != null) {
				scene.Clear();
				routines.Clear();
				Application.loadedLevelName = Application.next;
				Application.next = null;
				levels[Application.loadedLevelName]();
			}
			List<IEnumerator> waiting = routines.ToList();
			Time.deltaTime = seconds * Time.timeScale;
			foreach (MonoBehaviour b in Scripts()) if (!b.started) { b.started = true; b.Call("Start", null); }
			foreach (MonoBehaviour b in Scripts()) b.Call("Update", null);
			keys.Clear();
			foreach (IEnumerator r in waiting) {
				WaitForSeconds w = r.Current as WaitForSeconds;
				if (w != null && (w.left -= Time.deltaTime) > 0) continue;
				routines.Remove(r);
				Run(r);
			}
		}
		static List<MonoBehaviour> Scripts() { return scene.Where(g => g.active).SelectMany(g => g.components.OfType<MonoBehaviour>()).Where(b => b.enabled).ToList(); }
	}
}
