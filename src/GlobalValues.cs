/// <summary>
/// Session state shared by the scenes; static, so it survives scene loads.
/// </summary>
public class GlobalValues {

	public static bool hasGamestarted, readyPanel, isFirstTime;
	public static bool canleftPlayersJump = true, canrightPlayersJump = true;
	public static bool enableLeftPlayerPhysics = true, enableRightPlayerPhysics = true;
	public static int levelCounter, charCounter1, charCounter2, choice, price;
	// Placeholder addresses: the real pages are not known.
	public static string likeUs = "https://example.com/like-us", rateUs = "https://example.com/rate-us", moreapps = "https://example.com/more-apps";

	// Puts back what one match changes. The picks stay, so a restart replays the same match.
	public static void resetValues () {
		readyPanel = false;
		canleftPlayersJump = true;
		canrightPlayersJump = true;
		enableLeftPlayerPhysics = true;
		enableRightPlayerPhysics = true;
		GoalDetection.numberofGoal = 5;
	}
}
