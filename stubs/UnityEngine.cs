// Stand-in for the Unity engine (UnityEngine, UnityEngine.UI, UnityEngine.SceneManagement): only the
// members that the scripts, the host and the tests call. No physics simulation and no rendering.
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine {

	public class Object {
		public string name;

		// Kept objects survive SceneManager.LoadScene.
		public static void DontDestroyOnLoad (Object target) {
			((GameObject) target).kept = true;
		}
	}

	public class GameObject : Object {
		internal bool kept;
		public string tag = "Untagged";
		public bool activeSelf { get; private set; } = true;
		public Transform transform;
		readonly List<Component> components = new List<Component> ();

		public GameObject (string name) {
			this.name = name;
			transform = AddComponent<Transform> ();
			EngineLoop.objects.Add (this);
		}

		public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

		public void SetActive (bool value) {
			activeSelf = value;
		}

		public T AddComponent<T> () where T : Component, new () {
			T component = new T { gameObject = this };
			components.Add (component);
			EngineLoop.call (component, "Awake");
			return component;
		}

		public T GetComponent<T> () => components.OfType<T> ().FirstOrDefault ();

		public T[] GetComponents<T> () => components.OfType<T> ().ToArray ();

		// Calls the method, of any access, on every MonoBehaviour here, enabled or not.
		public void SendMessage (string methodName, object value = null) {
			bool received = false;
			foreach (MonoBehaviour behaviour in GetComponents<MonoBehaviour> ()) {
				received |= EngineLoop.call (behaviour, methodName, value);
			}
			if (!received) {
				Debug.LogError ("SendMessage " + methodName + " has no receiver!");
			}
		}

		public static GameObject Find (string name) => EngineLoop.objects.Find (o => o.name == name && o.activeInHierarchy);
	}

	public class Component : Object {
		public GameObject gameObject;
		public Transform transform => gameObject.transform;

		public T GetComponent<T> () => gameObject.GetComponent<T> ();
	}

	public class Transform : Component {
		public Vector3 position, localScale = Vector3.one;
		Transform parentTransform;
		readonly List<Transform> children = new List<Transform> ();

		public Transform parent {
			get { return parentTransform; }
			// Setting null throws here, while Unity moves the object to the root; a reparented
			// object also stays in its old parent's child list, which Unity removes it from.
			set { parentTransform = value; value.children.Add (this); }
		}

		public Transform GetChild (int index) => children [index];
	}

	public class Behaviour : Component {
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour {
		internal bool started;

		public void Invoke (string methodName, float time) {
			EngineLoop.invokes.Add ((this, methodName, Time.time + time));
		}
	}

	public struct Vector2 {
		public float x, y;

		public Vector2 (float x, float y) {
			this.x = x;
			this.y = y;
		}
	}

	public struct Vector3 {
		public float x, y, z;
		public static readonly Vector3 zero = new Vector3 (0f, 0f, 0f), one = new Vector3 (1f, 1f, 1f);

		public Vector3 (float x, float y, float z) {
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 operator - (Vector3 a, Vector3 b) => new Vector3 (a.x - b.x, a.y - b.y, a.z - b.z);

		public static implicit operator Vector2 (Vector3 v) => new Vector2 (v.x, v.y);
	}

	public struct Color {
		public float r, g, b, a;

		public Color (float r, float g, float b, float a) {
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}
	}

	public class Sprite : Object {}

	public class AudioClip : Object {}

	public class SpriteRenderer : Component {
		public Sprite sprite;
	}

	public class AudioSource : Behaviour {
		public AudioClip clip;

		public void Play () {
			Debug.Log (gameObject.name + " plays " + clip?.name);
		}
	}

	public class Camera : Behaviour {
		public bool orthographic = true;
		public float orthographicSize = 5f, fieldOfView = 60f;

		public static Camera main => EngineLoop.objects.Find (o => o.tag == "MainCamera" && o.activeInHierarchy)?.GetComponent<Camera> ();
	}

	public static class Screen {
		/// <summary>
		/// Fixed at 1024 by 768 here, while Unity reports the real screen or window size.
		/// </summary>
		public static int width = 1024, height = 768;
	}

	public static class Time {
		// Set by EngineLoop.Frame; time is scaled time since the start.
		public static float timeScale = 1f, deltaTime, unscaledDeltaTime, time;
	}

	public static class Random {
		static readonly System.Random random = new System.Random ();

		public static int Range (int min, int max) => random.Next (min, max);

		/// <summary>
		/// NextDouble stays below 1, so max is never returned here, while Unity's float Range can
		/// return it.
		/// </summary>
		public static float Range (float min, float max) => min + (float) random.NextDouble () * (max - min);
	}

	public static class Debug {
		public static void Log (object message) {
			System.Console.WriteLine (message);
		}

		public static void LogError (object message) {
			System.Console.WriteLine ("Error: " + message);
		}
	}

	public static class Application {
		public static void OpenURL (string url) {
			Debug.Log ("OpenURL " + url);
		}
	}

	// Keeps key=value lines in PlayerPrefs.txt in the working folder.
	public static class PlayerPrefs {
		const string file = "PlayerPrefs.txt";

		static Dictionary<string, string> read () => !File.Exists (file) ? new Dictionary<string, string> ()
			: File.ReadAllLines (file).Select (line => line.Split ('=')).ToDictionary (pair => pair [0], pair => pair [1]);

		public static int GetInt (string key, int defaultValue) => read ().TryGetValue (key, out string value) ? int.Parse (value) : defaultValue;

		public static void SetInt (string key, int value) {
			Dictionary<string, string> values = read ();
			values [key] = value.ToString ();
			File.WriteAllLines (file, values.Select (pair => pair.Key + "=" + pair.Value));
		}
	}

	public class Collider2D : Behaviour {}

	public class Collision2D {
		public GameObject gameObject;
	}

	public static class Physics2D {
		static readonly HashSet<(Collider2D, Collider2D)> ignored = new HashSet<(Collider2D, Collider2D)> ();

		public static void IgnoreCollision (Collider2D a, Collider2D b, bool ignore) {
			if (ignore) {
				ignored.Add ((a, b));
				ignored.Add ((b, a));
			} else {
				ignored.Remove ((a, b));
				ignored.Remove ((b, a));
			}
		}

		public static bool GetIgnoreCollision (Collider2D a, Collider2D b) => ignored.Contains ((a, b));
	}

	public enum ForceMode2D { Impulse }

	public class Rigidbody2D : Component {
		public Vector2 velocity;

		// An impulse adds to the velocity (mass 1).
		public void AddForce (Vector2 force, ForceMode2D mode) {
			velocity = new Vector2 (velocity.x + force.x, velocity.y + force.y);
		}
	}

	public struct JointMotor2D {
		public float motorSpeed;
	}

	public class HingeJoint2D : Behaviour {
		public JointMotor2D motor;
	}
}

namespace UnityEngine.UI {

	public class Graphic : Behaviour {
		public Color color = new Color (1f, 1f, 1f, 1f);
	}

	public class Image : Graphic {
		public Sprite sprite;
	}

	public class Text : Graphic {
		public string text = "";
	}

	public class Button : Behaviour {
		public bool interactable = true;
	}
}

namespace UnityEngine.SceneManagement {

	public struct Scene {
		public string name;
	}

	public static class SceneManager {
		static Scene active;

		public static Scene GetActiveScene () => active;

		// Destroys every object not kept by DontDestroyOnLoad, then builds the named scene.
		public static void LoadScene (string sceneName) {
			// The new scene is removed and built at once, inside the caller's frame, while Unity
			// loads it in the next frame.
			EngineLoop.objects.RemoveAll (o => !o.kept);
			active = new Scene { name = sceneName };
			EngineLoop.scenes [sceneName] ();
		}
	}
}
