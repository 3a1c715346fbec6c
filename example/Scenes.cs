// The engine's part, shared by the program and the tests: the scenes, built in code since engine
// scenes are not written, with blank placeholder art named for what it shows; the frames; the buttons.
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Scene builders registered here run inside SceneManager.LoadScene after every unkept object is
/// removed, so each load, even a reload of the same match, makes fresh objects and behaviours.
/// </summary>
public static class Scenes {

	// Registers the scenes, makes the objects kept across loads, then loads "Home".
	public static void start () {
		EngineLoop.scenes ["Home"] = home;
		// Both match scenes share one builder; only the scene name that GetActiveScene reports
		// tells them apart.
		EngineLoop.scenes ["One Player"] = match;
		EngineLoop.scenes ["Two Player"] = match;
		// Music and Ads are made before the first load and marked kept, since LoadScene removes
		// every unkept object; Ads_Script's Awake runs inside AddComponent and sets
		// Ads_Script.current.
		AudioSource music = add<AudioSource> ("Music Manager");
		music.clip = new AudioClip { name = "menu music" };
		music.Play ();
		GameObject.DontDestroyOnLoad (music.gameObject);
		GameObject.DontDestroyOnLoad (add<Ads_Script> ("Ads").gameObject);
		SceneManager.LoadScene ("Home");
	}

	// Frames of 0.02 s.
	public static void run (float seconds) {
		// Rounding keeps 3f / 0.02f, which is not exactly 150 in float, at 150 frames; 0.02 s
		// gives one frame and under 0.01 s gives none.
		for (int i = 0; i < System.Math.Round (seconds / 0.02f); i++) {
			EngineLoop.Frame (0.02f);
		}
	}

	// A button click: the public method is sent to every active object that has it, enabled or not.
	// False when no object has it.
	public static bool press (string button) {
		bool found = false;
		// A copy is walked because a handler can load a scene; the Contains check skips objects an
		// earlier handler in the same press removed.
		foreach (GameObject o in EngineLoop.objects.ToArray ()) {
			// Only a public instance method makes an object count, though SendMessage reaches any
			// access; disabled behaviours count too, which is how the disabled Home Menu listener
			// still gets its buttons.
			if (EngineLoop.objects.Contains (o) && o.activeInHierarchy
				&& o.GetComponents<MonoBehaviour> ().Any (b => b.GetType ().GetMethod (button, BindingFlags.Instance | BindingFlags.Public) != null)) {
				found = true;
				try {
					o.SendMessage (button);
				} catch (System.Exception e) {
					Debug.LogError (e.GetType ().Name + " in " + button + ": " + e.Message);
				}
			}
		}
		return found;
	}

	static void home () {
		// Disabled so the frame loop never runs its Start or Update, while press still reaches its
		// public methods.
		add<Listener> ("Home Menu").enabled = false;
	}

	static void match () {
		Camera camera = add<Camera> ("Main Camera");
		camera.gameObject.tag = "MainCamera";
		PixelPerfectCamera pixelPerfect = camera.gameObject.AddComponent<PixelPerfectCamera> ();
		pixelPerfect.refWidth = 1280f;
		pixelPerfect.refHieght = 720f;

		Listener listener = add<Listener> ("Game Manager");
		Purchasing purchasing = listener.gameObject.AddComponent<Purchasing> ();
		listener.completeCharacters = sprites ("character {0}", 12);
		// partofCharacters [c] holds character c's four parts, "character c part 0" to "part 3",
		// in the order side puts them on bodies and legs.
		listener.partofCharacters = Enumerable.Range (0, 12).Select (c => sprites ("character " + c + " part {0}", 4)).ToArray ();
		listener.levels = sprites ("arena {0}", 15);
		listener.simpleLevels = sprites ("arena {0} background", 15);
		listener.rep = sprites ("grill {0}", 2);
		listener.gameclip = new AudioClip { name = "game music" };
		listener.Background = add<SpriteRenderer> ("Background");
		listener.Background.sprite = listener.simpleLevels [0];
		listener.representation = add<SpriteRenderer> ("Grill");
		listener.representation.sprite = listener.rep [0];

		GameObject ground = obj ("Ground");
		// PlayerJump checks this tag to let a side jump again.
		ground.tag = "Ground";
		ground.AddComponent<Collider2D> ();
		GameObject ball = obj ("Ball");
		ball.AddComponent<Collider2D> ();
		ball.AddComponent<Rigidbody2D> ();
		PlayerPhysics controls = add<PlayerPhysics> ("Controls");
		// Both sides start in character 0's parts; left at negative x with speed -500, right at
		// positive x with 500, each side's renderers going to the listener through the out
		// parameter.
		controls.leftPlayerParts = side ("Left", -2f, -500f, ball, listener.partofCharacters [0], out listener.leftPlayerRenderers);
		controls.rightPlayerParts = side ("Right", 2f, 500f, ball, listener.partofCharacters [0], out listener.rightPlayerRenderers);

		// Entries 0 to 2 show during play, entry 3, the coin bar, during selection.
		listener.upperGameobjects = new[] { obj ("Pause Button"), obj ("Score"), obj ("Timer"), obj ("Coin Bar", null, false) };
		purchasing.userCoin = add<Text> ("Coins", listener.upperGameobjects [3]);
		// Every menu panel is a child of this inactive overlay, so none is active in the hierarchy
		// until the overlay is.
		GameObject overlay = obj ("Panel", null, false);
		listener.panel = overlay;
		overlay.AddComponent<Image> ().color = new Color (0f, 0f, 0f, 0.4f);

		listener.characterPanel = panel ("Character Panel", overlay);
		listener.player = add<Image> ("Character Preview", listener.characterPanel);
		listener.player.sprite = listener.completeCharacters [0];
		listener.selectSecondPlayer = add<Text> ("Select Label", listener.characterPanel);
		listener.selectSecondPlayer.text = "Select 1p";
		listener.characterLockPanel = obj ("Character Lock", listener.characterPanel, false);
		listener.charCoinPrice = add<Text> ("Character Price", listener.characterLockPanel);
		listener.levelPanel = panel ("Arena Panel", overlay);
		listener.level = add<Image> ("Arena Preview", listener.levelPanel);
		listener.level.sprite = listener.levels [0];
		listener.backgroundLockPanel = obj ("Arena Lock", listener.levelPanel, false);
		listener.levelCoinPrice = add<Text> ("Arena Price", listener.backgroundLockPanel);
		// Indices 0 and 1 are the character arrows, 2 and 3 the arena arrows; the back arrows
		// start disabled because both picks start at 0.
		listener.backandForwardButton = new[] {
			arrow ("Character Back", listener.characterPanel, false), arrow ("Character Forward", listener.characterPanel, true),
			arrow ("Arena Back", listener.levelPanel, false), arrow ("Arena Forward", listener.levelPanel, true)
		};

		listener.ready = panel ("Ready", overlay);
		listener.pauseGamepanel = panel ("Pause Panel", overlay);
		listener.gameEndPanel = panel ("Game End Panel", overlay);
		listener.videoPanel = obj ("Video Panel", overlay, false);
		listener.purchasingpanel = purchasing.purchasingPanel = obj ("Purchase Panel", overlay, false);
		listener.purchasingDescription = purchasing.purchasingDescription = add<Text> ("Purchase Question", purchasing.purchasingPanel);
		purchasing.notsufficientCoin = obj ("Not Enough Coins", overlay, false);
		purchasing.lockCharPanel = listener.characterLockPanel;
		purchasing.lockLevelPanel = listener.backgroundLockPanel;
	}

	// A side's two bodies (parts 0 and 1) and two legs (parts 2 and 3), dressed in look; x is the inner
	// player's place.
	static GameObject[] side (string name, float x, float speed, GameObject ball, Sprite[] look, out SpriteRenderer[] renderers) {
		GameObject[] parts = new GameObject[4];
		for (int i = 0; i < 4; i++) {
			parts [i] = obj (name + (i < 2 ? " Body " : " Leg ") + (i % 2 + 1));
			parts [i].tag = name + " Players";
			// Parts 0 and 2 stand at 3x, parts 1 and 3 at x: for the left side, x = -2, Body 1 and
			// Leg 1 sit at -6, Body 2 and Leg 2 at -2.
			parts [i].transform.position = new Vector3 (i % 2 == 0 ? 3f * x : x, 0f, 0f);
			parts [i].AddComponent<SpriteRenderer> ().sprite = look [i];
			parts [i].AddComponent<Collider2D> ();
			if (i < 2) {
				parts [i].AddComponent<Rigidbody2D> ();
				parts [i].AddComponent<PlayerJump> ().force = 8f;
			} else {
				// The motor starts at -speed and Movement gets min = speed, max = -speed; for the
				// left side, speed -500, that is motor 500, min -500, max 500.
				parts [i].AddComponent<HingeJoint2D> ().motor.motorSpeed = -speed;
				Movement movement = parts [i].AddComponent<Movement> ();
				movement.min = speed;
				movement.max = -speed;
			}
		}
		// Only Body 1 carries RestoreForces; its colliders follow part order, so playerColliders
		// [3] is Leg 2.
		RestoreForces restore = parts [0].AddComponent<RestoreForces> ();
		restore.ball = ball;
		restore.playerColliders = parts.Select (p => p.GetComponent<Collider2D> ()).ToArray ();
		renderers = parts.Select (p => p.GetComponent<SpriteRenderer> ()).ToArray ();
		return parts;
	}

	/// <summary>
	/// The parent is set before the flag; an object under an inactive parent is not active in the
	/// hierarchy even with active left true.
	/// </summary>
	static GameObject obj (string name, GameObject parent = null, bool active = true) {
		GameObject o = new GameObject (name);
		if (parent != null) {
			o.transform.parent = parent.transform;
		}
		o.SetActive (active);
		return o;
	}

	static T add<T> (string name, GameObject parent = null) where T : Component, new () => obj (name, parent).AddComponent<T> ();

	// A panel that iTween scales: inactive at scale 0.
	static GameObject panel (string name, GameObject parent) {
		GameObject o = obj (name, parent, false);
		o.transform.localScale = Vector3.zero;
		return o;
	}

	// An arrow with its label as first child, dimmed when the arrow is disabled.
	static Button arrow (string name, GameObject parent, bool on) {
		Button button = add<Button> (name, parent);
		button.interactable = on;
		// The label is the arrow's first and only child, so GetChild (0) reaches it; its alpha is
		// 1 when enabled and 0.4 when not.
		add<Text> (name + " Label", button.gameObject).color = new Color (1f, 1f, 1f, on ? 1f : 0.4f);
		return button;
	}

	/// <summary>
	/// "arena {0} background" with count 15 gives "arena 0 background" to "arena 14 background".
	/// </summary>
	static Sprite[] sprites (string format, int count) => Enumerable.Range (0, count).Select (i => new Sprite { name = string.Format (format, i) }).ToArray ();
}
