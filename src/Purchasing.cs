/*
 * Handles the purchase dialog for the character or background that Listener left selected, using
 * the shared GlobalValues choice, price and counters. A choice of 0 or 1 targets charCounter1 or
 * charCounter2, and any other value targets the background at levelCounter. A price of 0 opens the
 * like or rate page and unlocks for free. Otherwise the coin balance stored in PlayerPrefs under
 * userCoin must cover the price. Each unlock ends in onUnLock.
 */
using UnityEngine;
using UnityEngine.UI;
using GameAnalyticsSDK;

public class Purchasing : MonoBehaviour {

	public GameObject purchasingPanel;
	public GameObject notsufficientCoin;
	public GameObject lockCharPanel, lockLevelPanel;
	public Text purchasingDescription;
	public Text userCoin;

	void Start () {
		userCoin.text = PlayerPrefs.GetInt ("userCoin", 0).ToString();
	}

	public void purchaseit()
	{
		if (GlobalValues.choice == 0 || GlobalValues.choice == 1 ) {
			if (GlobalValues.price == 0) {
				purchasingDescription.text = "Do you really want to unlock character ? Like us" ;
			}else {
				purchasingDescription.text = "Do you really want to unlock character ? " ;
			}
		} else {
			if (GlobalValues.price == 0) {
				purchasingDescription.text = "Do you really want to unlock Background ? Rate us" ;
			}else {
				purchasingDescription.text = "Do you really want to unlock Background ?" ;
			}
		}

		purchasingPanel.SetActive (true);
	}


	public void cancel()
	{
		purchasingPanel.SetActive (false);
		notsufficientCoin.SetActive (false);
	}

	public void buyit()
	{
		if (GlobalValues.price == 0) {
			if (GlobalValues.choice == 0) {
				Application.OpenURL (GlobalValues.likeUs);
				lockCharPanel.SetActive (false);
				Coin.characterPurchases [GlobalValues.charCounter1] = true;
			} else if (GlobalValues.choice == 1) {
				Application.OpenURL (GlobalValues.likeUs);
				lockCharPanel.SetActive (false);
				Coin.characterPurchases [GlobalValues.charCounter2] = true;
			} else {
				Application.OpenURL(GlobalValues.rateUs);
				lockLevelPanel.SetActive (false);
				Coin.backgroundPurchases [GlobalValues.levelCounter] = true;
			}

			onUnLock ();

		} else {

			// With 120 coins, a price of 150 shows the not-enough panel and changes nothing, while
			// a price of 100 leaves 20.
			if (GlobalValues.price > PlayerPrefs.GetInt ("userCoin", 0)) {
				notsufficientCoin.SetActive (true);
			} else {

				PlayerPrefs.SetInt ("userCoin", PlayerPrefs.GetInt ("userCoin", 0) - GlobalValues.price);

				if (GlobalValues.choice == 0) {
					Coin.characterPurchases [GlobalValues.charCounter1] = true;
					lockCharPanel.SetActive (false);
					GameAnalytics.NewDesignEvent("Character unlocked");
				} else if (GlobalValues.choice == 1) {
					Coin.characterPurchases [GlobalValues.charCounter2] = true;
					lockCharPanel.SetActive (false);
					GameAnalytics.NewDesignEvent("Character unlock");
				} else if (GlobalValues.choice == 2) {
					Coin.backgroundPurchases [GlobalValues.levelCounter] = true;
					lockLevelPanel.SetActive (false);
					GameAnalytics.NewDesignEvent("Background unlocked");
                    
				}

                onUnLock();
            }

		}
	}

	public void onUnLock()
	{
		// The message reaches this GameObject's components, such as Listener, which clears its
		// lock flag. Both Coin setters run whatever was bought, and then the labels and panels are
		// reset.
		gameObject.SendMessage ("makelockPanelDisable");
		Coin.characterPurchasesSetter ();
		Coin.backgroundPurchasesSetter ();
		purchasingPanel.SetActive (false);
		notsufficientCoin.SetActive (false);
		userCoin.text = PlayerPrefs.GetInt ("userCoin", 0).ToString();
	}

	public void userWatchedVideoAd()
	{
		notsufficientCoin.SetActive (false);
		userCoin.text = PlayerPrefs.GetInt ("userCoin", 0).ToString();
	}

}
