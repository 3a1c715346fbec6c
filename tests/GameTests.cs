// One test for each thing the game does, then the rules those rest on. The scripts share static
// state, so all tests sit in this one class, which xunit runs one test at a time.
using System;
using System.IO;
using System.Linq;
using System.Runtime.Loader;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class GameTests {

	/// <summary>
	/// Runs once, before the first test, so the scenes are registered and the kept Music and Ads
	/// objects exist for every test.
	/// </summary>
	static GameTests () {
		Scenes.start ();
	}

	// Loads a match scene with the menus (fresh) or as a reload after the first match, and runs a frame.
	static Listener load (string scene, bool started = false, int coins = 0) {
		// Puts back all shared state tests change: session values, ownership in memory (item 0
		// only), ad flags, saved coins and time scale.
		GlobalValues.resetValues ();
		GlobalValues.hasGamestarted = started;
		GlobalValues.levelCounter = GlobalValues.charCounter1 = GlobalValues.charCounter2 = GlobalValues.choice = GlobalValues.price = 0;
		Array.Fill (Coin.characterPurchases, false);
		Array.Fill (Coin.backgroundPurchases, false);
		Coin.characterPurchases [0] = Coin.backgroundPurchases [0] = true;
		Ads_Script.current.videoLoaded = Ads_Script.current.videoWatched = true;
		PlayerPrefs.SetInt ("userCoin", coins);
		Time.timeScale = 1f;
		// The load removes the previous test's objects; one frame then runs Start on the new ones
		// before the test looks at them.
		SceneManager.LoadScene (scene);
		Scenes.run (0.02f);
		return find<Listener> ("Game Manager");
	}

	/// <summary>
	/// GameObject.Find only finds active objects, so an inactive name gives null and a
	/// NullReferenceException.
	/// </summary>
	static T find<T> (string name) => GameObject.Find (name).GetComponent<T> ();

	static void press (params string[] buttons) {
		foreach (string button in buttons) {
			// Fails, naming the button, when no active object has a public method of that name.
			Assert.True (Scenes.press (button), button);
			// Three seconds lets tweens and delayed Invokes due in that time finish before the
			// next press or assertion.
			Scenes.run (3f);
		}
	}

	static string logged (params string[] buttons) {
		TextWriter console = Console.Out;
		StringWriter log = new StringWriter ();
		// Debug.Log writes to the console, so this captures the log; finally restores the console
		// even when an assertion in press throws.
		Console.SetOut (log);
		try {
			press (buttons);
		} finally {
			Console.SetOut (console);
		}
		return log.ToString ();
	}

	static void land (string body, string on) {
		// No physics runs, so a landing is made by sending OnCollisionEnter2D to the body with the
		// other object as the collision.
		GameObject.Find (body).SendMessage ("OnCollisionEnter2D", new Collision2D { gameObject = GameObject.Find (on) });
	}

	static float velocity (string body) => find<Rigidbody2D> (body).velocity.y;

	static float motor (string leg) => find<HingeJoint2D> (leg).motor.motorSpeed;

	[Fact]
	public void homeButtonsOpenPagesAndMatches () {
		SceneManager.LoadScene ("Home");
		Assert.Contains ("OpenURL " + GlobalValues.moreapps, logged ("moreApps"));
		Assert.Contains ("OpenURL " + GlobalValues.likeUs, logged ("likeus"));
		press ("twoPlayer");
		Assert.Equal ("Two Player", SceneManager.GetActiveScene ().name);
		SceneManager.LoadScene ("Home");
		press ("onePlayer");
		Assert.Equal ("One Player", SceneManager.GetActiveScene ().name);
	}

	[Fact]
	public void characterPickShowsPreviewLookAndLock () {
		Listener listener = load ("One Player");
		// Character 1 is free for a like, so its lock panel shows "Like us" rather than a coin
		// price.
		press ("forwardCharacter");
		Assert.Equal ("character 1", listener.player.sprite.name);
		Assert.Equal ("character 1 part 0", find<SpriteRenderer> ("Left Body 1").sprite.name);
		Assert.Equal ("character 1 part 3", find<SpriteRenderer> ("Left Leg 2").sprite.name);
		Assert.True (listener.characterLockPanel.activeSelf);
		Assert.Equal ("Like us", listener.charCoinPrice.text);
		press ("backwardCharacter");
		Assert.False (listener.characterLockPanel.activeSelf);
		Assert.Equal ("character 0 part 0", find<SpriteRenderer> ("Left Body 1").sprite.name);
	}

	[Fact]
	public void priceTextsAndArrowsAtBothEnds () {
		Listener listener = load ("One Player");
		// After 11 rounds both picks are at 11; character 11 costs (11 - 1) * 50 = 500 and its
		// forward arrow is disabled and dimmed to 0.4.
		for (int i = 0; i < 11; i++) {
			press ("forwardCharacter", "forwardLevel");
		}
		Assert.Equal ("500 coins", listener.charCoinPrice.text);
		Assert.False (listener.backandForwardButton [1].interactable);
		Assert.Equal (0.4f, listener.backandForwardButton [1].transform.GetChild (0).GetComponent<Text> ().color.a);
		// The extra character press leaves that pick at its last index, 11, while the arena pick
		// goes on to 14, costing (14 - 1) * 50 = 650.
		press ("forwardCharacter", "forwardLevel", "forwardLevel", "forwardLevel");
		Assert.Equal (11, GlobalValues.charCounter1);
		Assert.Equal (14, GlobalValues.levelCounter);
		Assert.Equal ("650 coins", listener.levelCoinPrice.text);
		Assert.False (listener.backandForwardButton [3].interactable);
		for (int i = 0; i < 14; i++) {
			press ("backwardCharacter", "backwardLevel");
		}
		Assert.Equal (0, GlobalValues.charCounter1);
		Assert.Equal (0, GlobalValues.levelCounter);
		Assert.False (listener.backandForwardButton [0].interactable);
		Assert.False (listener.backandForwardButton [2].interactable);
		Assert.True (listener.backandForwardButton [1].interactable);
		Assert.Equal (1f, listener.backandForwardButton [3].transform.GetChild (0).GetComponent<Text> ().color.a);
	}

	[Fact]
	public void twoPlayerPickChoosesPlayerTwoThenArena () {
		Listener listener = load ("Two Player");
		// Owning character 3 lets the second okCharacter go on to the arena panel instead of the
		// purchase panel.
		Coin.characterPurchases [3] = true;
		press ("okCharacter");
		Assert.Equal ("Select 2p", listener.selectSecondPlayer.text);
		// After the first okCharacter the arrows change player two's pick, so charCounter2 moves
		// to 3 and only the right side is redressed.
		press ("forwardCharacter", "forwardCharacter", "forwardCharacter");
		Assert.Equal (0, GlobalValues.charCounter1);
		Assert.Equal (3, GlobalValues.charCounter2);
		Assert.Equal ("character 3 part 0", find<SpriteRenderer> ("Right Body 1").sprite.name);
		Assert.Equal ("character 0 part 0", find<SpriteRenderer> ("Left Body 1").sprite.name);
		press ("okCharacter");
		Assert.False (listener.characterPanel.activeSelf);
		Assert.True (listener.levelPanel.activeSelf);
		Assert.Equal (1f, listener.levelPanel.transform.localScale.x);
	}

	[Fact]
	public void arenaPickShowsBackgroundGrillAndLock () {
		Listener listener = load ("One Player");
		// The expected grill follows the arena: arena 1 gives grill 1, arena 2 gives grill 0;
		// arena 1 is free for a rate, arena 2 costs 50.
		press ("okCharacter", "forwardLevel");
		Assert.Equal ("arena 1 background", listener.Background.sprite.name);
		Assert.Equal ("arena 1", listener.level.sprite.name);
		Assert.Equal ("grill 1", listener.representation.sprite.name);
		Assert.Equal ("Rate us", listener.levelCoinPrice.text);
		press ("forwardLevel");
		Assert.Equal ("grill 0", listener.representation.sprite.name);
		Assert.Equal ("50 coins", listener.levelCoinPrice.text);
	}

	[Fact]
	public void okOnOwnedArenaPlaysReadyAnimationAndStartsGame () {
		Listener listener = load ("One Player");
		press ("okCharacter");
		Assert.Equal (0f, Time.timeScale);
		Assert.Contains ("Music Manager plays game music", logged ("okLevel"));
		Assert.Equal (1f, Time.timeScale);
		Assert.False (listener.panel.activeSelf);
		Assert.Equal (0f, listener.ready.transform.localScale.x);
		Assert.True (GlobalValues.hasGamestarted);
		Assert.Equal ("game music", find<AudioSource> ("Music Manager").clip.name);
	}

	[Fact]
	public void buyingDeductsCoinsUnlocksAndSaves () {
		// 120 coins pay for character 2 at (2 - 1) * 50 = 50, leaving 70 saved and shown, and a
		// saved "character2" of 1.
		Listener listener = load ("One Player", false, 120);
		Assert.Equal ("120", listener.GetComponent<Purchasing> ().userCoin.text);
		press ("forwardCharacter", "forwardCharacter", "okCharacter");
		Assert.True (listener.purchasingpanel.activeSelf);
		Assert.Equal ("Do you really want to unlock character ?", listener.purchasingDescription.text);
		press ("buyit");
		Assert.Equal (70, PlayerPrefs.GetInt ("userCoin", 0));
		Assert.Equal ("70", listener.GetComponent<Purchasing> ().userCoin.text);
		Assert.True (Coin.characterPurchases [2]);
		Assert.Equal (1, PlayerPrefs.GetInt ("character2", 0));
		Assert.False (listener.characterLockPanel.activeSelf);
		Assert.False (listener.purchasingpanel.activeSelf);
		press ("okCharacter");
		Assert.True (listener.levelPanel.activeSelf);
	}

	[Fact]
	public void tooFewCoinsShowsPanelUntilCancel () {
		Listener listener = load ("One Player", false, 35);
		// Arena 2 costs 50 and only 35 coins are saved, so buying changes nothing and shows the
		// not-enough-coins panel.
		press ("okCharacter", "forwardLevel", "forwardLevel", "purchaseit");
		Assert.Equal ("Do you really want to unlock Background ?", listener.purchasingDescription.text);
		press ("buyit");
		Assert.Equal (35, PlayerPrefs.GetInt ("userCoin", 0));
		Assert.False (Coin.backgroundPurchases [2]);
		Assert.True (find<Purchasing> ("Game Manager").notsufficientCoin.activeSelf);
		press ("cancel");
		Assert.False (listener.purchasingpanel.activeSelf);
		Assert.False (find<Purchasing> ("Game Manager").notsufficientCoin.activeSelf);
	}

	[Fact]
	public void freeItemsOpenLikeOrRatePageAndUnlock () {
		Listener listener = load ("One Player");
		// Item 1 of each list costs nothing: buyit opens the like page for the character and the
		// rate page for the arena, then unlocks it.
		press ("forwardCharacter", "okCharacter");
		Assert.Equal ("Do you really want to unlock character ? Like us", listener.purchasingDescription.text);
		Assert.Contains ("OpenURL " + GlobalValues.likeUs, logged ("buyit"));
		Assert.True (Coin.characterPurchases [1]);
		press ("okCharacter", "forwardLevel", "okLevel");
		Assert.Equal ("Do you really want to unlock Background ? Rate us", listener.purchasingDescription.text);
		Assert.Contains ("OpenURL " + GlobalValues.rateUs, logged ("buyit"));
		Assert.True (Coin.backgroundPurchases [1]);
		Assert.False (listener.backgroundLockPanel.activeSelf);
	}

	[Fact]
	public void twoPlayerUnlockTakesPlayerTwosIndex () {
		load ("Two Player", false, 100);
		// In two-player mode the second okCharacter is player two's, so choice is 1 and character
		// 2 is bought for 50 of 100 coins.
		press ("okCharacter", "forwardCharacter", "forwardCharacter", "okCharacter", "buyit");
		Assert.Equal (1, GlobalValues.choice);
		Assert.True (Coin.characterPurchases [2]);
		Assert.Equal (50, PlayerPrefs.GetInt ("userCoin", 0));
	}

	[Fact]
	public void unlocksAreSavedAndReadBack () {
		load ("One Player");
		Coin.characterPurchases [5] = Coin.backgroundPurchases [7] = true;
		Coin.characterPurchasesSetter ();
		Coin.backgroundPurchasesSetter ();
		// A fresh copy of the game's classes reads ownership as a new start of the program does.
		Type coin = new AssemblyLoadContext ("fresh", true).LoadFromAssemblyPath (typeof (Coin).Assembly.Location).GetType ("Coin");
		bool[] characters = (bool[]) coin.GetField ("characterPurchases").GetValue (null);
		bool[] backgrounds = (bool[]) coin.GetField ("backgroundPurchases").GetValue (null);
		Assert.True (characters [5] && backgrounds [7] && characters [0]);
		Assert.False (characters [6] || backgrounds [6]);
		// Item 1 is free and item 3 costs (3 - 1) * 50 = 100.
		Assert.Equal (0, Coin.characterPrices [1]);
		Assert.Equal (100, Coin.backgroundPrices [3]);
	}

	[Fact]
	public void pauseAndResume () {
		Listener listener = load ("One Player", true);
		press ("pauseGame");
		Assert.Equal (0f, Time.timeScale);
		Assert.Equal (1f, listener.pauseGamepanel.transform.localScale.x);
		press ("resumeGame");
		Assert.Equal (1f, Time.timeScale);
		Assert.False (listener.pauseGamepanel.activeSelf);
		Assert.False (listener.panel.activeSelf);
	}

	[Fact]
	public void watchedVideoAddsGoalsAndReloadsWithoutMenus () {
		// started = true makes the match a reload after the first one, so the reload after the
		// video skips the menus.
		Listener listener = load ("One Player", true);
		press ("showGameEndPanel");
		Assert.True (listener.gameEndPanel.activeSelf && listener.panel.activeSelf);
		press ("callUnityAds");
		// The watched video adds 2 to the 5 goals set by resetValues, giving 7, and loads a new
		// Game Manager.
		Assert.Equal (7, GoalDetection.numberofGoal);
		Listener reloaded = find<Listener> ("Game Manager");
		Assert.NotSame (listener, reloaded);
		Assert.False (reloaded.characterPanel.activeSelf || reloaded.panel.activeSelf);
	}

	[Fact]
	public void callUnityAdsFallsBackToEndPanel () {
		Listener listener = load ("One Player", true);
		// A video that is not loaded, or closed before the end, leaves the end panel open and the
		// goal count at 5.
		Ads_Script.current.videoLoaded = false;
		press ("callUnityAds");
		Assert.True (listener.gameEndPanel.activeSelf);
		listener = load ("One Player", true);
		Ads_Script.current.videoWatched = false;
		press ("callUnityAds");
		Assert.True (listener.gameEndPanel.activeSelf);
		Assert.Equal (5, GoalDetection.numberofGoal);
	}

	[Fact]
	public void freeCoinsVideoAddsTwenty () {
		Listener listener = load ("One Player", false, 10);
		// Character 2 costs 50 but 10 coins are saved, so buyit fails; the free-coins video then
		// adds 20, giving 30, and hides the not-enough panel.
		press ("forwardCharacter", "forwardCharacter", "okCharacter", "buyit", "callUnityAdsFreeCoins");
		Assert.Equal (30, PlayerPrefs.GetInt ("userCoin", 0));
		Assert.Equal ("30", listener.GetComponent<Purchasing> ().userCoin.text);
		Assert.False (find<Purchasing> ("Game Manager").notsufficientCoin.activeSelf);
	}

	[Fact]
	public void restartReplaysReadyOnceAndHomeLeaves () {
		load ("One Player", true);
		GoalDetection.numberofGoal = 9;
		// Pressed without the 3 s of frames so the single frame after the restart can be checked
		// before the ready animation ends.
		Assert.True (Scenes.press ("restartGame"));
		Scenes.run (0.02f);
		Assert.Equal (5, GoalDetection.numberofGoal);
		Assert.False (GlobalValues.readyPanel);
		Assert.Equal (0f, Time.timeScale);
		Assert.True (find<Listener> ("Game Manager").ready.activeSelf);
		Scenes.run (3f);
		Assert.Equal (1f, Time.timeScale);
		press ("pauseGame");
		Assert.Contains ("Ads: interstitial shown", logged ("Home"));
		Assert.Equal ("Home", SceneManager.GetActiveScene ().name);
		Assert.Equal (1f, Time.timeScale);
	}

	[Fact]
	public void pressAndReleaseJumpOnceAndDriveMotors () {
		load ("Two Player", true);
		press ("onPointerDownLeft");
		Assert.Equal (8f, velocity ("Left Body 1"));
		Assert.Equal (8f, velocity ("Left Body 2"));
		Assert.Equal (-500f, motor ("Left Leg 1"));
		// A new press before the side lands adds nothing, so Left Body 2 stays at 8; releasing the
		// right side returns its motor from 500 to -500.
		press ("onPointerUpLeft", "onPointerDownLeft", "onPointerDownRight");
		Assert.Equal (8f, velocity ("Left Body 2"));
		Assert.Equal (8f, velocity ("Right Body 1"));
		Assert.Equal (500f, motor ("Right Leg 2"));
		press ("onPointerUpRight");
		Assert.Equal (-500f, motor ("Right Leg 2"));
	}

	[Fact]
	public void computerPlaysRightSideOnceTimeRuns () {
		load ("One Player");
		Scenes.run (1f);
		Assert.Equal (0f, velocity ("Right Body 1"));
		press ("okCharacter", "okLevel");
		Assert.Equal (8f, velocity ("Right Body 2"));
		Assert.Equal (0f, velocity ("Left Body 1"));
		// Over 50 frames, one second, the right leg's motor takes exactly two values.
		float[] speeds = Enumerable.Range (0, 50).Select (i => { Scenes.run (0.02f); return motor ("Right Leg 1"); }).Distinct ().ToArray ();
		Assert.Equal (2, speeds.Length);
	}

	[Fact]
	public void landingOnGroundLetsSideJumpAgain () {
		load ("Two Player", true);
		press ("onPointerDownLeft", "onPointerDownRight");
		// Landing on the ball does not let the left side jump again; a landing on the ground frees
		// only the landing body's side.
		land ("Left Body 1", "Ball");
		Assert.False (GlobalValues.canleftPlayersJump);
		land ("Left Body 1", "Ground");
		Assert.True (GlobalValues.canleftPlayersJump);
		Assert.False (GlobalValues.canrightPlayersJump);
		land ("Right Body 2", "Ground");
		Assert.True (GlobalValues.canrightPlayersJump);
		press ("onPointerDownLeft");
		// The second jump adds another 8 to the 8 already there, giving 16, since no gravity or
		// drag slows a body here.
		Assert.Equal (16f, velocity ("Left Body 1"));
	}

	[Fact]
	public void restoreForcesOnceBallPassesEachSide () {
		load ("Two Player", true);
		foreach (string side in new[] { "Left", "Right" }) {
			RestoreForces restore = find<RestoreForces> (side + " Body 1");
			Collider2D ball = find<Collider2D> ("Ball");
			Collider2D leg = restore.playerColliders [3];
			Physics2D.IgnoreCollision (leg, ball, true);
			GlobalValues.enableLeftPlayerPhysics = GlobalValues.enableRightPlayerPhysics = false;
			// past points from each side towards the other; the left Body 1 stands at -6, so the
			// ball goes to -5.4, then -5.3.
			float past = side == "Left" ? 1f : -1f;
			ball.transform.position = new Vector3 (restore.transform.position.x + 0.6f * past, 0f, 0f);
			Scenes.run (0.02f);
			// At 0.6 past Body 1 the leg still ignores the ball; at 0.7 collisions are back on and
			// the side's physics flag is true again.
			Assert.True (Physics2D.GetIgnoreCollision (leg, ball));
			ball.transform.position = new Vector3 (restore.transform.position.x + 0.7f * past, 0f, 0f);
			Scenes.run (0.02f);
			Assert.False (Physics2D.GetIgnoreCollision (leg, ball));
			Assert.True (side == "Left" ? GlobalValues.enableLeftPlayerPhysics : GlobalValues.enableRightPlayerPhysics);
		}
	}

	[Fact]
	public void cameraScalesByReferenceOverScreenRatio () {
		load ("One Player", true);
		// With the 1024 by 768 screen: 5 * (1280 / 720) / (1024 / 768) = 5 * 1.778 / 1.333 ≈
		// 6.667, checked to 3 decimals.
		Assert.Equal (5f * (1280f / 720f) / (1024f / 768f), Camera.main.orthographicSize, 3);
		SceneManager.LoadScene ("Two Player");
		// Made perspective before the frame runs the camera script, so the field of view is scaled
		// instead: 60 * 1.778 / 1.333 = 80.
		Camera.main.orthographic = false;
		Scenes.run (0.02f);
		Assert.Equal (80f, Camera.main.fieldOfView, 3);
	}
}
