// Plain stand-in for the Unity engine, which is not on these machines: only the members the game's
// scripts call, and the few the example needs to play the host (new GameObject, AddComponent,
// SendMessage, Application's build order and Engine.Frame). No rendering and no physics; rotations are
// kept as Euler angles.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	public struct Vector3 {
		public float x, y, z;
		public Vector3 (float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 zero { get { return new Vector3 (0, 0, 0); } }
		public float magnitude { get { return (float)Math.Sqrt (x * x + y * y + z * z); } }
	}

	/// <summary>
	/// Only Euler angles are held here, unlike Unity's Quaternion, which stores x, y, z and w
	/// components.
	/// </summary>
	public struct Quaternion {
		public Vector3 eulerAngles;
	}

	public struct Color {
		public float r, g, b, a;
		public Color (float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
		public static Color yellow { get { return new Color (1, 0.92f, 0.016f, 1); } }
	}

	public struct Color32 {
		public byte r, g, b, a;
		public Color32 (byte r, byte g, byte b, byte a) { this.r = r; this.g = g; this.b = b; this.a = a; }
		public static implicit operator Color (Color32 c) { return new Color (c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f); }
	}

	public class GameObject {
		public string name;
		public bool activeSelf = true;
		internal List<Component> components = new List<Component> ();
		public GameObject (string name) { this.name = name; Engine.objects.Add (this); AddComponent<Transform> (); }
		public GameObject gameObject { get { return this; } }
		public Transform transform { get { return GetComponent<Transform> (); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody> (); } }
		public Renderer renderer { get { return GetComponent<Renderer> (); } }
		public bool activeInHierarchy { get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }
		public void SetActive (bool value) { activeSelf = value; }
		public T GetComponent<T> () { return components.OfType<T> ().FirstOrDefault (); }
		public T AddComponent<T> () where T : Component { return (T)AddComponent (typeof (T)); }
		public Component AddComponent (Type type) {
			Component c = (Component)Activator.CreateInstance (type);
			c.gameObject = this;
			components.Add (c);
			return c;
		}
		public static GameObject Find (string name) { return Engine.objects.FirstOrDefault (g => g.name == name && g.activeInHierarchy); }
		// As in Unity, an inactive object gets no message, and a method that returns IEnumerator is started as a coroutine.
		public void SendMessage (string methodName, object value = null) {
			// A method that no script on the object has is skipped silently here, whereas Unity's
			// default SendMessage logs an error that the message has no receiver.
			if (activeInHierarchy) foreach (MonoBehaviour b in components.OfType<MonoBehaviour> ().ToArray ()) b.Call (methodName, value);
		}
	}

	public class Component {
		public GameObject gameObject;
		public Transform transform { get { return gameObject.transform; } }
		public Rigidbody rigidbody { get { return gameObject.rigidbody; } }
		public T GetComponent<T> () { return gameObject.GetComponent<T> (); }
	}

	public class Transform : Component {
		Transform _parent;
		List<Transform> children = new List<Transform> ();
		/// <summary>
		/// These are plain fields, so a child keeps its own position when its parent moves, unlike
		/// Unity, where a child's world position follows its parent.
		/// </summary>
		public Vector3 position, eulerAngles;
		public Quaternion rotation { get { return new Quaternion { eulerAngles = eulerAngles }; } set { eulerAngles = value.eulerAngles; } }
		public Transform parent {
			get { return _parent; }
			set {
				if (_parent != null) _parent.children.Remove (this);
				_parent = value;
				if (value != null) value.children.Add (this);
			}
		}
		public int childCount { get { return children.Count; } }
		public Transform GetChild (int index) { return children [index]; }
		public void LookAt (Transform target) {
			double x = target.position.x - position.x, y = target.position.y - position.y, z = target.position.z - position.z;
			eulerAngles = new Vector3 (Degrees (-Math.Atan2 (y, Math.Sqrt (x * x + z * z))), Degrees (Math.Atan2 (x, z)), 0);
		}
		static float Degrees (double radians) { return (float)((radians * 180 / Math.PI + 360) % 360); }
	}

	public class Rigidbody : Component {
		public Vector3 velocity, angularVelocity;
		public bool isKinematic;
		public float drag;
	}
	public class Collider : Component {}
	public class Material { public Color color; }
	public class Renderer : Component { public Material material = new Material (); }

	public class Behaviour : Component {
		public bool enabled = true;
		public bool isActiveAndEnabled { get { return enabled && gameObject.activeInHierarchy; } }
	}
	public class Camera : Behaviour {}
	public class AudioListener : Behaviour {}
	public class Animator : Behaviour {}

	public class MonoBehaviour : Behaviour {
		internal bool started;
		public static void print (object message) { Debug.Log (message); }
		/// <summary>
		/// The object is hidden and dropped from the scene at once, whereas Unity's Destroy waits
		/// until after the current Update loop.
		/// </summary>
		public static void Destroy (GameObject obj) { obj.SetActive (false); Engine.objects.Remove (obj); }
		public void StartCoroutine (IEnumerator routine) { Engine.Resume (new Engine.Routine { owner = this, body = routine }); }
		// Calls a script's method by name, as Unity calls Start, Update and messages; an exception is logged and play goes on.
		internal void Call (string methodName, object value = null) {
			MethodInfo m = GetType ().GetMethod (methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (m == null) return;
			try {
				object result = m.Invoke (this, BindingFlags.DoNotWrapExceptions, null, m.GetParameters ().Length == 0 ? null : new [] { value }, null);
				if (result is IEnumerator) StartCoroutine ((IEnumerator)result);
			} catch (Exception e) {
				Debug.LogException (e);
			}
		}
	}

	public class WaitForSeconds {
		public float seconds;
		public WaitForSeconds (float seconds) { this.seconds = seconds; }
	}

	// The host's part, which the Unity player plays: the loaded scene's objects, its coroutines and the frame step.
	public static class Engine {
		internal class Routine { public MonoBehaviour owner; public IEnumerator body; public float wake; }
		internal static List<GameObject> objects = new List<GameObject> ();
		internal static List<Routine> routines = new List<Routine> ();

		// One frame: Start once, then Update, on each active behaviour, then the coroutines whose wait is over.
		public static void Frame (float deltaTime) {
			Time.deltaTime = deltaTime * Time.timeScale;
			Time.time += Time.deltaTime;
			MonoBehaviour[] behaviours = objects.SelectMany (g => g.components.OfType<MonoBehaviour> ()).ToArray ();
			foreach (MonoBehaviour b in behaviours) if (b.isActiveAndEnabled && !b.started) { b.started = true; b.Call ("Start"); }
			foreach (MonoBehaviour b in behaviours) if (b.isActiveAndEnabled) b.Call ("Update");
			foreach (Routine r in routines.ToArray ()) if (r.owner.gameObject.activeInHierarchy && Time.time >= r.wake) Resume (r);
		}

		internal static void Resume (Routine r) {
			routines.Remove (r);
			try {
				if (!r.body.MoveNext ()) return;
			} catch (Exception e) {
				Debug.LogException (e);
				return;
			}
			WaitForSeconds wait = r.body.Current as WaitForSeconds;
			r.wake = Time.time + (wait == null ? 0 : wait.seconds);
			routines.Add (r);
		}
	}

	public static class Application {
		public static string[] levels = new string [0];
		public static Action<string> onLoad;
		public static int loadedLevel;
		public static string loadedLevelName;
		public static void LoadLevel (int index) { LoadLevel (levels [index]); }
		// The scene's objects and coroutines go, then the host builds the new scene.
		public static void LoadLevel (string name) {
			// The new scene is built within this call, whereas Unity finishes a level load only
			// after the current frame.
			Engine.objects.Clear ();
			Engine.routines.Clear ();
			loadedLevelName = name;
			loadedLevel = Array.IndexOf (levels, name);
			onLoad (name);
		}
	}

	public static class Time {
		public static float timeScale = 1, deltaTime, time;
	}

	public static class PlayerPrefs {
		static Dictionary<string, object> prefs = new Dictionary<string, object> ();
		static T Get<T> (string key, T defaultValue) { object v; return prefs.TryGetValue (key, out v) && v is T ? (T)v : defaultValue; }
		public static int GetInt (string key) { return Get (key, 0); }
		public static float GetFloat (string key, float defaultValue = 0) { return Get (key, defaultValue); }
		public static string GetString (string key) { return Get (key, ""); }
		public static void SetInt (string key, int value) { prefs [key] = value; }
		public static void SetFloat (string key, float value) { prefs [key] = value; }
		public static void SetString (string key, string value) { prefs [key] = value; }
		public static void DeleteAll () { prefs.Clear (); }
	}

	public static class Debug {
		public static void Log (object message) { Console.WriteLine (message); }
		public static void LogException (Exception exception) { Log (exception.GetType ().Name + ": " + exception.Message); }
	}
}

namespace UnityEngine.UI {
	public class Image : Behaviour { public Color color; }
	public class Text : Behaviour { public string text; }
}
