public class GoalDetection {

	// The number of goals a match runs to; a watched reward video adds 2.
	public static int numberofGoal = 5;
}
