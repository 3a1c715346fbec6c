/*
 * Runs the match scene's menus and flow: the character and level pickers, the purchase prompts,
 * the ready animation, pause, end-of-game ads and scene changes. Most state lives in static
 * GlobalValues and Coin members, so it survives scene reloads and is shared with Purchasing, which
 * reads the choice, price and counters set here. The pickers hand off through iTween oncomplete
 * callbacks. okCharacter shrinks the character panel into levelpanelAnimation. okLevel shrinks the
 * level panel into startReadyAnimation, then endReadyAnimation, then startGame, which unpauses.
 * Sprite changes go through SendMessage to changeOnePlayer and changeTwoPlayer on this GameObject.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using GameAnalyticsSDK;


public class Listener : MonoBehaviour {

	public GameObject purchasingpanel;
	public GameObject[] upperGameobjects;
	/// <summary>
	/// Indices 0 and 1 are the character back and forward buttons, and 2 and 3 the level back and
	/// forward buttons. Each needs a Text on its first child, which is dimmed to alpha 0.4 when the
	/// button is disabled.
	/// </summary>
	public Button[] backandForwardButton;
	/// <summary>
	/// Indexed [character][part]. Each inner array needs at least as many entries as the renderer
	/// arrays, since changeOnePlayer and changeTwoPlayer read one sprite per renderer.
	/// </summary>
	public Sprite[][] partofCharacters;
	/// <summary>
	/// The renderers of each player's parts, in the order of a character's entry in partofCharacters.
	/// </summary>
	public SpriteRenderer[] leftPlayerRenderers, rightPlayerRenderers;
	public SpriteRenderer representation;
	/// <summary>
	/// rep[1] is used for levels 1 and 4, and rep[0] for every other level while browsing.
	/// </summary>
	public Sprite[] rep;
	public Image player;
	public Image level;
	public SpriteRenderer Background;
	public Sprite[] completeCharacters, levels, simpleLevels;
	public GameObject panel,ready, pauseGamepanel,characterPanel, levelPanel, gameEndPanel,videoPanel;
	public Text selectSecondPlayer, charCoinPrice, levelCoinPrice, purchasingDescription;
	/// <summary>
	/// True while the shown character or level is not purchased. It makes okCharacter and okLevel
	/// open the purchase panel instead of advancing, and makelockPanelDisable clears it after an
	/// unlock.
	/// </summary>
	bool islockPanelactive;
	/// <summary>
	/// Set by the first OK in the Two Player scene and never cleared in this class. While true, the
	/// arrow buttons edit charCounter2 and the right player.
	/// </summary>
	bool ischoosingsecondCharacter;
	public GameObject characterLockPanel, backgroundLockPanel;
	public AudioClip gameclip;

	void Start () {

		GlobalValues.isFirstTime = true;
		// On the first entry the game is paused behind the picker. Once hasGamestarted is set,
		// later loads of the scene skip the pickers and rebuild the stored selection.
		if (!GlobalValues.hasGamestarted) {

			panel.SetActive (true);
			Time.timeScale = 0;
			characterPanel.SetActive (true);
			upperGameobjects [0].SetActive (false);
			upperGameobjects [2].SetActive (false);
			upperGameobjects [3].SetActive (true);
			// ignoretimescale is needed because timeScale is 0 here, and the tween would not
			// advance without it. Every panel tween in this class sets it for the same reason.
			iTween.ScaleTo (characterPanel, iTween.Hash ("scale", Vector3.one, "time", 1f, "ignoretimescale", true));

		} else {

			Background.sprite = simpleLevels [GlobalValues.levelCounter]; // Setting background sprite
			gameObject.SendMessage ("changeOnePlayer", GlobalValues.charCounter1); // Setting Left Player sprite
				if (SceneManager.GetActiveScene ().name == "Two Player") {
					gameObject.SendMessage ("changeTwoPlayer", GlobalValues.charCounter2); // Setting Right Player Sprite
				} else {
					
					// Random.Range with ints excludes the upper bound, so this picks 0 to 11, the
					// same range the arrow buttons allow.
					gameObject.SendMessage ("changeTwoPlayer", Random.Range(0,12)); // In single player mode pick a random right player
				}

				if (GlobalValues.levelCounter == 1 || GlobalValues.levelCounter == 4) { // Change grills with respect to background
					representation.sprite = rep [1];
				}

				// restartGame sets readyPanel. It is consumed here so the ready animation plays
				// once per restart, and startGame later restores timeScale.
				if (GlobalValues.readyPanel) {
					Time.timeScale = 0;
					panel.SetActive (true);
					startReadyAnimation ();
					GlobalValues.readyPanel = false;
				}
		}



	}

	/// <summary>
	/// Confirms the shown character. In the Two Player scene the first press copies charCounter1
	/// into charCounter2, so the second pick starts from the same character. It also sets choice to
	/// 1, so a purchase unlocks charCounter2. The second press moves on to the level panel.
	/// </summary>
	public void okCharacter()
	{
		if (!islockPanelactive) { // Check if the skin is unlocked, if not then unlock

			if (SceneManager.GetActiveScene ().name == "Two Player") { // For the Two player select player two

				if (ischoosingsecondCharacter) { // For Two Player when with two charcters

					iTween.ScaleTo (characterPanel, iTween.Hash ("scale", Vector3.zero, "time", 0.5f, "oncompletetarget", gameObject, "oncomplete", "levelpanelAnimation", "ignoretimescale", true));
					// choice 2 tells Purchasing.buyit that the next unlock is the background at
					// levelCounter.
					GlobalValues.choice = 2;

				} else {

					selectSecondPlayer.text = "Select 2p";
					GlobalValues.charCounter2 = GlobalValues.charCounter1;
					gameObject.SendMessage ("changeTwoPlayer", GlobalValues.charCounter2);
					ischoosingsecondCharacter = true;
					GlobalValues.choice = 1;
				}

			} else { // For Single player choose the level

				iTween.ScaleTo (characterPanel, iTween.Hash ("scale", Vector3.zero, "time", 0.5f, "oncompletetarget", gameObject, "oncomplete", "levelpanelAnimation", "ignoretimescale", true));
				GlobalValues.choice = 2;
			}

		} else {

			// The arrow buttons stored price when they landed on this locked item. A price of 0
			// means it is unlocked by a like instead of coins.
			if (GlobalValues.price == 0) {
				purchasingDescription.text = "Do you really want to unlock character ? Like us" ;
			}else {
				purchasingDescription.text = "Do you really want to unlock character ?" ;
			}
			purchasingpanel.SetActive (true);
		}
	}

	/// <summary>
	/// Runs as the oncomplete callback of the character panel's shrink tween, so the level panel
	/// appears only after that panel has closed.
	/// </summary>
	public void levelpanelAnimation()
	{
		characterPanel.SetActive (false);
		levelPanel.SetActive (true);
		iTween.ScaleTo (levelPanel, iTween.Hash ("scale", Vector3.one, "time", 1f, "ignoretimescale", true));
	}

	public void okLevel()
	{
		if (!islockPanelactive) { // Check if the level is unlocked, if not then unlock

			upperGameobjects [0].SetActive (true);
			upperGameobjects [1].SetActive (true);
			upperGameobjects [2].SetActive (true);
			upperGameobjects [3].SetActive (false);
			// The chain continues in startReadyAnimation once this shrink finishes.
			iTween.ScaleTo (levelPanel, iTween.Hash ("scale", Vector3.zero, "time", 0.5f, "ignoretimescale", true, "oncompletetarget", gameObject, "oncomplete", "startReadyAnimation"));
		} else {
			if (GlobalValues.price == 0) {
				purchasingDescription.text = "Do you really want to unlock Background ? Rate us" ;
			}else {
				purchasingDescription.text = "Do you really want to unlock Background ? " ;
			}
			purchasingpanel.SetActive (true);
		}
	}

	public void startReadyAnimation()
	{
		ready.SetActive (true);
		// The dim overlay is made fully transparent during the ready animation, and startGame
		// restores its 0.4 alpha.
		panel.GetComponent<Image> ().color = new Color (0f, 0f, 0f, 0f);
		iTween.ScaleTo (ready, iTween.Hash ("scale", Vector3.one, "time", 1f, "ignoretimescale", true,"oncompletetarget",gameObject,"oncomplete", "endReadyAnimation"));


	}

	public void endReadyAnimation()
	{
		iTween.ScaleTo(ready, iTween.Hash("scale", Vector3.zero, "time", 0.5f, "ignoretimescale", true,"oncompletetarget",gameObject,"oncomplete", "startGame"));
	}

	/// <summary>
	/// Last step of the ready chain: it hides the menus and unpauses.
	/// </summary>
	public void startGame()
	{
		levelPanel.SetActive (false);
		panel.SetActive (false);
		panel.GetComponent<Image> ().color = new Color (0f, 0f, 0f, 0.4f);
		Time.timeScale = 1f;
		// Music switches to gameclip only on the first start. If no Music Manager object exists,
		// Find returns null, and the resulting exception is caught and logged so the game still
		// starts. hasGamestarted is set either way.
		if (!GlobalValues.hasGamestarted) {
			try {
				GameObject.Find ("Music Manager").GetComponent<AudioSource> ().clip = gameclip;
				GameObject.Find ("Music Manager").GetComponent<AudioSource> ().Play ();

			} catch (System.Exception) {
				Debug.LogError ("Music Gameobject has not been found");
			}
			GlobalValues.hasGamestarted = true;
		}
	}

	// Receives changeOnePlayer: dresses the left player as the given character
	public void changeOnePlayer(int character){
		// Renderer i gets part i of the character. For example, character 3 sets renderer 0 to
		// partofCharacters[3][0].
		for (int i = 0; i < leftPlayerRenderers.Length; i++) {
			leftPlayerRenderers [i].sprite = partofCharacters [character] [i];
		}
	}

	// Receives changeTwoPlayer: dresses the right player as the given character
	public void changeTwoPlayer(int character){
		for (int i = 0; i < rightPlayerRenderers.Length; i++) {
			rightPlayerRenderers [i].sprite = partofCharacters [character] [i];
		}
	}

	// Method to view the next character
	public void forwardCharacter(){
		// Advances whichever counter is being picked; 11 is the last index. For example, from 10
		// it moves to 11 and updates the preview, lock panel and price, and then the second check
		// disables the forward button. At 11 the first block is skipped and only the disable runs
		// again.
		if (!ischoosingsecondCharacter) {
			if (GlobalValues.charCounter1!=11) {
				backandForwardButton [0].interactable = true;
				backandForwardButton [0].transform.GetChild (0).GetComponent<Text> ().color = new Color(1f, 1f, 1f, 1f);
				GlobalValues.charCounter1++;
				player.sprite = completeCharacters [GlobalValues.charCounter1];
				gameObject.SendMessage ("changeOnePlayer", GlobalValues.charCounter1);
				// characterPurchases says whether the character is owned. price is stored only for
				// locked ones, for okCharacter's prompt and Purchasing.buyit to read.
				if (Coin.characterPurchases [GlobalValues.charCounter1]) {
					characterLockPanel.SetActive (false);
					islockPanelactive = false;
				} else {
					characterLockPanel.SetActive (true);
					islockPanelactive = true;
					if (Coin.characterPrices [GlobalValues.charCounter1] == 0) {
						charCoinPrice.text = "Like us";
					} else {
						charCoinPrice.text = Coin.characterPrices [GlobalValues.charCounter1].ToString() + " coins";
					}
					GlobalValues.price = Coin.characterPrices [GlobalValues.charCounter1];

				}
			} if (GlobalValues.charCounter1==11) {
				backandForwardButton [1].interactable = false;
				backandForwardButton [1].transform.GetChild (0).GetComponent<Text> ().color = new Color(1f, 1f, 1f, 0.4f);

			}

		} else {

			// Same steps for the second Two Player pick, driving the right player through
			// changeTwoPlayer.
			if (GlobalValues.charCounter2!=11) {
				backandForwardButton [0].interactable = true;
				backandForwardButton [0].transform.GetChild (0).GetComponent<Text> ().color = new Color(1f, 1f, 1f, 1f);
				GlobalValues.charCounter2++;
				player.sprite = completeCharacters [GlobalValues.charCounter2];
				gameObject.SendMessage ("changeTwoPlayer", GlobalValues.charCounter2);
				if (Coin.characterPurchases [GlobalValues.charCounter2]) {
					characterLockPanel.SetActive (false);
					islockPanelactive = false;
				} else {
					characterLockPanel.SetActive (true);
					islockPanelactive = true;
					if (Coin.characterPrices [GlobalValues.charCounter2] == 0) {
						charCoinPrice.text = "Like us";
					} else {
						charCoinPrice.text = Coin.characterPrices [GlobalValues.charCounter2].ToString() + " coins";
					}
					GlobalValues.price = Coin.characterPrices [GlobalValues.charCounter2];

				}
			} if (GlobalValues.charCounter2==11) {
				backandForwardButton [1].interactable = false;
				backandForwardButton [1].transform.GetChild (0).GetComponent<Text> ().color = new Color(1f, 1f, 1f, 0.4f);

			}
		}
	}

	// Method to view the previous character
	public void backwardCharacter(){
		if (!ischoosingsecondCharacter) {
			// Mirror of forwardCharacter with 0 as the first index. Stepping back re-enables the
			// forward button, and reaching 0 disables the back button.
			if (GlobalValues.charCounter1!=0) {
				backandForwardButton [1].interactable = true;
				backandForwardButton [1].transform.GetChild(0).GetComponent<Text> ().color = new Color(1f, 1f, 1f, 1f);
				GlobalValues.charCounter1--;
				player.sprite = completeCharacters [GlobalValues.charCounter1];
				gameObject.SendMessage ("changeOnePlayer", GlobalValues.charCounter1);
				if (Coin.characterPurchases [GlobalValues.charCounter1]) {
					characterLockPanel.SetActive (false);
					islockPanelactive = false;
				} else {
					characterLockPanel.SetActive (true);
					islockPanelactive = true;
					if (Coin.characterPrices [GlobalValues.charCounter1] == 0) {
						charCoinPrice.text = "Like us";
					} else {
						charCoinPrice.text = Coin.characterPrices [GlobalValues.charCounter1].ToString() + " coins";
					}
					GlobalValues.price = Coin.characterPrices [GlobalValues.charCounter1];

				}
			} if (GlobalValues.charCounter1==0) {
				backandForwardButton [0].interactable = false;
				backandForwardButton [0].transform.GetChild(0).GetComponent<Text> ().color = new Color(1f, 1f, 1f, 0.4f);

			}

		} else {
			if (GlobalValues.charCounter2!=0) {
				backandForwardButton [1].interactable = true;
				backandForwardButton [1].transform.GetChild(0).GetComponent<Text> ().color = new Color(1f, 1f, 1f, 1f);
				GlobalValues.charCounter2--;
				player.sprite = completeCharacters [GlobalValues.charCounter2];
				gameObject.SendMessage ("changeTwoPlayer", GlobalValues.charCounter2);
				if (Coin.characterPurchases [GlobalValues.charCounter2]) {
					characterLockPanel.SetActive (false);
					islockPanelactive = false;
				} else {
					characterLockPanel.SetActive (true);
					islockPanelactive = true;
					if (Coin.characterPrices [GlobalValues.charCounter2] == 0) {
						charCoinPrice.text = "Like us";
					} else {
						charCoinPrice.text = Coin.characterPrices [GlobalValues.charCounter2].ToString() + " coins";
					}
					GlobalValues.price = Coin.characterPrices [GlobalValues.charCounter2];

				}
			} if (GlobalValues.charCounter2==0) {
				backandForwardButton [0].interactable = false;
				backandForwardButton [0].transform.GetChild(0).GetComponent<Text> ().color = new Color(1f, 1f, 1f, 0.4f);

			}
		}
	}

	// Method to view the next level
	public void forwardLevel(){
		// Levels run from 0 to 14. The background behind the picker changes along with the preview
		// image, so the chosen level is shown live.
		if (GlobalValues.levelCounter!=14) {
			backandForwardButton [2].interactable = true;
			backandForwardButton [2].transform.GetChild(0).GetComponent<Text> ().color = new Color(1f, 1f, 1f, 1f);
			GlobalValues.levelCounter++;
			Background.sprite=simpleLevels[GlobalValues.levelCounter];
			level.sprite = levels [GlobalValues.levelCounter];

			if (GlobalValues.levelCounter == 1 || GlobalValues.levelCounter == 4) {
				representation.sprite = rep [1];
			} else {
				representation.sprite = rep [0];
			}


			// A locked background with price 0 is unlocked by rating instead of coins, hence the
			// Rate us label.
			if (Coin.backgroundPurchases [GlobalValues.levelCounter]) {
				backgroundLockPanel.SetActive (false);
				islockPanelactive = false;
			} else {
				backgroundLockPanel.SetActive (true);
				islockPanelactive = true;
				if (Coin.backgroundPrices [GlobalValues.levelCounter] == 0) {
					levelCoinPrice.text = "Rate us";
				} else {
					levelCoinPrice.text = Coin.backgroundPrices [GlobalValues.levelCounter].ToString() + " coins";
				}
				GlobalValues.price = Coin.backgroundPrices [GlobalValues.levelCounter];

			}
		}
		if (GlobalValues.levelCounter==14) {
			backandForwardButton [3].interactable = false;
			backandForwardButton [3].transform.GetChild(0).GetComponent<Text> ().color = new Color(1f, 1f, 1f, 0.4f);

		}
	}

	// Method to view the previous level
	public void backwardLevel(){
		// Mirror of forwardLevel. Stepping back re-enables the forward button, and reaching 0
		// disables the back button.
		if (GlobalValues.levelCounter!=0) {
			backandForwardButton [3].interactable = true;
			backandForwardButton [3].transform.GetChild(0).GetComponent<Text> ().color = new Color(1f, 1f, 1f, 1f);
			GlobalValues.levelCounter--;
			Background.sprite=simpleLevels[GlobalValues.levelCounter];
			level.sprite = levels [GlobalValues.levelCounter];

			if (GlobalValues.levelCounter == 1 || GlobalValues.levelCounter == 4) {
				representation.sprite = rep [1];
			} else {
				representation.sprite = rep [0];
			}

			if (Coin.backgroundPurchases [GlobalValues.levelCounter]) {
				backgroundLockPanel.SetActive (false);
				islockPanelactive = false;
			} else {
				backgroundLockPanel.SetActive (true);
				islockPanelactive = true;
				if (Coin.backgroundPrices [GlobalValues.levelCounter] == 0) {
					levelCoinPrice.text = "Rate us";
				} else {
					levelCoinPrice.text = Coin.backgroundPrices [GlobalValues.levelCounter].ToString() + " coins";
				}
				GlobalValues.price = Coin.backgroundPrices [GlobalValues.levelCounter];

			}
		}
		if (GlobalValues.levelCounter==0) {
			backandForwardButton [2].interactable = false;
			backandForwardButton [2].transform.GetChild(0).GetComponent<Text> ().color = new Color(1f, 1f, 1f, 0.4f);

		}
	}

	// Method used to show the panel when the game ends
	public void showGameEndPanel(){
		videoPanel.SetActive (false);
		gameEndPanel.SetActive (true);
		panel.SetActive (true);
		iTween.ScaleTo (gameEndPanel, iTween.Hash ("scale", Vector3.one, "time", 1f, "ignoretimescale", true));
	}


	// Method used to show the interstitial ad when game ends
	public void showInterstitialAd(){
		// If no object named Ads exists, or the message throws, the exception is swallowed so the
		// caller carries on.
		try {
			GameObject.Find ("Ads").SendMessage ("Show_Interstitial_Ads");
		}catch(System.Exception){
			
		}
	}

	// Method used to show the video when the user watches video ad when game ends and wants to continue and play game
	public void callUnityAds()
	{
		try{
			// The handler is subscribed before the ad is shown so its result is not missed. If no
			// rewarded ad is available, or any call throws, the end panel is shown instead.
			if(Ads_Script.current.canShowRewardedVideoAd())
			{
				GoogleMobileAdsDemoScript.VideoDone+=new GoogleMobileAdsDemoScript.VideoWatched(VideoWatchStatus);
				Ads_Script.current.ShowRewardedVideoAd();
			}else
				showGameEndPanel();
		}catch(System.Exception){
			showGameEndPanel();
		}    
	}

	void VideoWatchStatus(bool status)
	{
		// The handler removes itself first, so it runs once per ad shown.
		GoogleMobileAdsDemoScript.VideoDone-=new GoogleMobileAdsDemoScript.VideoWatched(VideoWatchStatus);

		if(status)
		{
			GameAnalytics.NewDesignEvent("User watched video ");
			Time.timeScale=1;
			// The rewarded continue adds 2 to GoalDetection.numberofGoal and reloads the current
			// scene. hasGamestarted is not changed here, so Start takes the rebuild branch.
			GoalDetection.numberofGoal += 2;
			SceneManager.LoadScene (SceneManager.GetActiveScene().name);
		}else{
			showGameEndPanel ();

		}
	}

	// Method used to show the video when the user watches video ad to get 20 coins
	public void callUnityAdsFreeCoins()
	{

		try{
			// Unlike callUnityAds, there is no fallback here: if no ad can be shown, nothing
			// happens.
			if(Ads_Script.current.canShowRewardedVideoAd())
			{
				GoogleMobileAdsDemoScript.VideoDone+=new GoogleMobileAdsDemoScript.VideoWatched(VideoWatchStatusFreeCoins);
				Ads_Script.current.ShowRewardedVideoAd();
			}
		}catch(System.Exception){

		}    
	}

	void VideoWatchStatusFreeCoins(bool status)
	{
		GoogleMobileAdsDemoScript.VideoDone-=new GoogleMobileAdsDemoScript.VideoWatched(VideoWatchStatusFreeCoins);

		if(status)
		{
			GameAnalytics.NewDesignEvent("User watched video ");
			// Adds 20 to the stored balance, so 35 becomes 55. SendMessage then reaches
			// userWatchedVideoAd on this GameObject's components, such as Purchasing's, which
			// refreshes the balance label.
			int coin = PlayerPrefs.GetInt("userCoin",0);
			coin += 20;
			PlayerPrefs.SetInt("userCoin",coin);
			gameObject.SendMessage ("userWatchedVideoAd");
		}
	}

	// Method used to open the Like us page
	public void likeus(){
		Application.OpenURL(GlobalValues.likeUs);
	}

	// Method used to pause the game and show pausepanel
	public void pauseGame()
	{
		// Pauses scaled time. The panel tween ignores timeScale, so it still plays.
		Time.timeScale=0;
		panel.SetActive (true);
		pauseGamepanel.SetActive (true);
		iTween.ScaleTo (pauseGamepanel, iTween.Hash ("scale", Vector3.one, "time", 1f, "ignoretimescale", true));
	}

	public void resumeGame()
	{
		// onResume runs after the shrink, so timeScale is restored only once the panel has closed.
		iTween.ScaleTo(pauseGamepanel, iTween.Hash("scale", Vector3.zero, "time", 0.5f, "ignoretimescale", true,"oncompletetarget",gameObject,"oncomplete","onResume"));

	}

	public void onResume()
	{
		pauseGamepanel.SetActive (false);
		panel.SetActive (false);
		Time.timeScale = 1f;
	}

	// Method used to start single player match
	public void onePlayer(){
		SceneManager.LoadScene ("One Player");

	}

	// Method used to start two player match
	public void twoPlayer(){
		SceneManager.LoadScene ("Two Player");
	}

	// Method used to redirect to my app list
	public void moreApps(){
		Application.OpenURL(GlobalValues.moreapps);
	}

	// Method use dto redirect to home screen
	public void Home(){

		// timeScale is reset before loading so Home does not open paused. LoadScene completes at
		// the end of the frame, so the ad call and the choice reset below still run here.
		Time.timeScale = 1f;
		SceneManager.LoadScene ("Home");
		showInterstitialAd ();
		GlobalValues.choice = 0;
	}

	// Method used to restart the game
	public void restartGame()
	{
		showInterstitialAd ();
		// readyPanel makes Start in the reloaded scene play the ready animation when it takes the
		// rebuild branch.
		GlobalValues.resetValues ();
		GlobalValues.readyPanel = true;
		SceneManager.LoadScene (SceneManager.GetActiveScene ().name);
	}

	// Method used to make variable of skin/level unlocked, when unlocked through purchase panel
	public void makelockPanelDisable()
	{
		// Purchasing.onUnLock calls this through SendMessage, so the next OK press advances
		// instead of reopening the purchase panel.
		islockPanelactive = false;
	}
}
