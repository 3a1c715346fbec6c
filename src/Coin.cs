using UnityEngine;

/// <summary>
/// Which characters and arenas are owned, and their prices. Ownership is read from PlayerPrefs when
/// Coin is first used, one key an item (1 = owned), and written back by the setters.
/// </summary>
public class Coin {

	public static bool[] characterPurchases = load ("character", 12), backgroundPurchases = load ("background", 15);
	public static int[] characterPrices = prices (12), backgroundPrices = prices (15);

	public static void characterPurchasesSetter () {
		save ("character", characterPurchases);
	}

	public static void backgroundPurchasesSetter () {
		save ("background", backgroundPurchases);
	}

	// Item 0 is owned from the start and item 1 is free for a like or a rate; then 50 coins more each.
	static int[] prices (int count) {
		int[] price = new int[count];
		for (int i = 2; i < count; i++) {
			price [i] = (i - 1) * 50;
		}
		return price;
	}

	static bool[] load (string key, int count) {
		bool[] owned = new bool[count];
		for (int i = 0; i < count; i++) {
			owned [i] = i == 0 || PlayerPrefs.GetInt (key + i, 0) == 1;
		}
		return owned;
	}

	static void save (string key, bool[] owned) {
		for (int i = 0; i < owned.Length; i++) {
			PlayerPrefs.SetInt (key + i, owned [i] ? 1 : 0);
		}
	}
}
