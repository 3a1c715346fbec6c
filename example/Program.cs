// The host's program: builds the scenes, then reads one button a line (the method name that the
// button calls), presses it, runs 3 seconds of frames and prints the state that changed.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

// Last description printed for each object; report prints an object only when it is new here or
// its description differs, so the first call lists every object and later calls only the changes.
Dictionary<GameObject, string> shown = new Dictionary<GameObject, string> ();
Scenes.start ();
report ();
// The loop ends when ReadLine returns null at the end of input; blank lines are skipped without
// running frames.
for (string line; (line = Console.ReadLine ()) != null;) {
	line = line.Trim ();
	if (line == "") {
		continue;
	}
	Console.WriteLine ("> " + line);
	if (!Scenes.press (line)) {
		Console.WriteLine ("No object in this scene has a button " + line);
	}
	// The frames run even when no object took the button, so an unknown name still lets 3 s pass.
	Scenes.run (3f);
	report ();
}

void report () {
	foreach (GameObject o in EngineLoop.objects) {
		string state = describe (o);
		if (!shown.TryGetValue (o, out string old) || old != state) {
			shown [o] = state;
			Console.WriteLine ("  " + o.name + ": " + state);
		}
	}
	Console.WriteLine ("[scene " + SceneManager.GetActiveScene ().name + ", time scale " + Time.timeScale
		+ ", coins " + PlayerPrefs.GetInt ("userCoin", 0) + ", goals " + GoalDetection.numberofGoal + "]");
}

static string describe (GameObject o) {
	string state = (o.activeSelf ? "active" : "inactive") + ", scale " + o.transform.localScale.x;
	// Each component adds its part in the order it was added; component types the switch does not
	// list add nothing.
	foreach (Component c in o.GetComponents<Component> ()) {
		state += c switch {
			Text text => ", text \"" + text.text + "\", alpha " + text.color.a,
			Image image => ", sprite " + image.sprite?.name + ", alpha " + image.color.a,
			SpriteRenderer renderer => ", sprite " + renderer.sprite?.name,
			Button button => ", interactable " + button.interactable,
			HingeJoint2D hinge => ", motor " + hinge.motor.motorSpeed,
			Rigidbody2D body => ", velocity (" + body.velocity.x + ", " + body.velocity.y + ")",
			Camera camera => camera.orthographic ? ", size " + camera.orthographicSize : ", field of view " + camera.fieldOfView,
			AudioSource source => ", clip " + source.clip?.name,
			_ => ""
		};
	}
	return state;
}
