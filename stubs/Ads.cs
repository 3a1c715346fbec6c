// Stand-in for the ad service's scripts, not rebuilt: no ad is shown. A rewarded video is loaded and
// watched to the end unless a test says otherwise.
using UnityEngine;

public class Ads_Script : MonoBehaviour {

	public static Ads_Script current;
	public bool videoLoaded = true, videoWatched = true;

	void Awake () {
		current = this;
	}

	public bool canShowRewardedVideoAd () => videoLoaded;

	public void ShowRewardedVideoAd () {
		Debug.Log ("Ads: rewarded video shown");
		GoogleMobileAdsDemoScript.videoClosed (videoWatched);
	}

	public void Show_Interstitial_Ads () {
		Debug.Log ("Ads: interstitial shown");
	}
}

public class GoogleMobileAdsDemoScript {

	public delegate void VideoWatched (bool status);
	public static event VideoWatched VideoDone;

	public static void videoClosed (bool watched) {
		VideoDone?.Invoke (watched);
	}
}
