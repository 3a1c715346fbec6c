// Stand-in for the GameAnalytics SDK: a design event is logged, not sent.
using UnityEngine;

namespace GameAnalyticsSDK {

	public static class GameAnalytics {

		public static void NewDesignEvent (string eventName) {
			Debug.Log ("GameAnalytics design event: " + eventName);
		}
	}
}
