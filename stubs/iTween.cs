// Stand-in for the iTween library: Hash and ScaleTo, linear, one tween an object. "ignoretimescale"
// tweens run on unscaled time; "oncomplete" is sent to "oncompletetarget", or the target, when done.
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour {

	Vector3 from, to;
	float time, elapsed;
	bool ignoreTimeScale, running;
	GameObject completeTarget;
	string complete;

	public static Hashtable Hash (params object[] args) {
		Hashtable table = new Hashtable ();
		for (int i = 0; i < args.Length; i += 2) {
			table [args [i]] = args [i + 1];
		}
		return table;
	}

	public static void ScaleTo (GameObject target, Hashtable args) {
		iTween tween = target.GetComponent<iTween> () ?? target.AddComponent<iTween> ();
		tween.from = target.transform.localScale;
		tween.to = (Vector3) args ["scale"];
		tween.time = (float) args ["time"];
		tween.elapsed = 0f;
		tween.ignoreTimeScale = args ["ignoretimescale"] is true;
		tween.complete = args ["oncomplete"] as string;
		tween.completeTarget = args ["oncompletetarget"] as GameObject ?? target;
		tween.running = true;
	}

	void Update () {
		if (!running) {
			return;
		}
		elapsed += ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
		float t = System.Math.Min (1f, elapsed / time);
		transform.localScale = new Vector3 (from.x + (to.x - from.x) * t, from.y + (to.y - from.y) * t, from.z + (to.z - from.z) * t);
		if (t == 1f) {
			running = false;
			if (complete != null) {
				completeTarget.SendMessage (complete);
			}
		}
	}
}
