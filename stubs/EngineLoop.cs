// The stand-in's own loop, in place of the Unity player (not Unity API): the scene builders by name,
// the live objects, and Frame, which runs one frame of the given length.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {

	public static class EngineLoop {
		public static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action> ();
		public static readonly List<GameObject> objects = new List<GameObject> ();
		internal static readonly List<(MonoBehaviour behaviour, string method, float time)> invokes = new List<(MonoBehaviour, string, float)> ();

		// Start once, FixedUpdate while time runs, Update, then the Invokes that are due. An exception
		// in a callback is logged and the frame goes on.
		public static void Frame (float seconds) {
			Time.unscaledDeltaTime = seconds;
			Time.deltaTime = seconds * Time.timeScale;
			Time.time += Time.deltaTime;
			foreach (MonoBehaviour behaviour in live ().Where (b => !b.started)) {
				behaviour.started = true;
				run (behaviour, "Start");
			}
			if (Time.timeScale > 0f) {
				foreach (MonoBehaviour behaviour in live ()) {
					run (behaviour, "FixedUpdate");
				}
			}
			foreach (MonoBehaviour behaviour in live ()) {
				run (behaviour, "Update");
			}
			foreach (var due in invokes.FindAll (i => i.time <= Time.time)) {
				invokes.Remove (due);
				if (objects.Contains (due.behaviour.gameObject)) {
					run (due.behaviour, due.method);
				}
			}
		}

		// Enabled behaviours of active objects, each checked when it is reached, since a callback can
		// load a scene.
		static IEnumerable<MonoBehaviour> live () => objects.ToArray ()
			.Where (o => objects.Contains (o) && o.activeInHierarchy)
			.SelectMany (o => o.GetComponents<MonoBehaviour> ()).Where (b => b.enabled);

		static void run (MonoBehaviour behaviour, string method) {
			try {
				call (behaviour, method);
			} catch (Exception e) {
				Debug.LogError (e.GetType ().Name + " in " + behaviour.GetType ().Name + "." + method + ": " + e.Message);
			}
		}

		// Calls the named method of any access, passing value when it takes one; false when it has none.
		internal static bool call (Component target, string method, object value = null) {
			MethodInfo info = target.GetType ().GetMethod (method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (info == null) {
				return false;
			}
			info.Invoke (target, BindingFlags.DoNotWrapExceptions, null, info.GetParameters ().Length == 0 ? null : new[] { value }, null);
			return true;
		}
	}
}
