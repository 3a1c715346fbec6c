/*
 * Turns pointer presses into player motion. The first two parts of a side get playerJump while
 * that side's jump flag is true, and the flag is then cleared. Every part from index 2 on gets
 * startMovement on press and stopMovement on release. In the One Player scene, an Invoke loop
 * drives the right side by pressing and releasing at random intervals.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class PlayerPhysics : MonoBehaviour {

	public GameObject[] leftPlayerParts, rightPlayerParts;
	/// <summary>
	/// Parts below this index only receive playerJump, and the rest are moved.
	/// </summary>
	int start = 2;
	void Start () {
		// Start AI player for single player mode
		if (SceneManager.GetActiveScene ().name == "One Player") {
			// Invoke runs on scaled time, so the AI waits while Time.timeScale is 0.
			Invoke ("onPointerDownRightAI", Random.Range(0.43f,0.46f));
		}
	}

	public void onPointerDownLeft()
	{
		if (GlobalValues.canleftPlayersJump) {
			leftPlayerParts [0].SendMessage ("playerJump");
			leftPlayerParts [1].SendMessage ("playerJump");
			GlobalValues.canleftPlayersJump = false;
		}

		for (int i = start; i < leftPlayerParts.Length; i++) {
			leftPlayerParts [i].SendMessage ("startMovement");
		}
	}

	public void onPointerUpLeft()
	{

		for (int i = start; i < leftPlayerParts.Length; i++) {
			leftPlayerParts [i].SendMessage ("stopMovement");
		}
	}

	public void onPointerDownRight()
	{
		if (GlobalValues.canrightPlayersJump) {
			rightPlayerParts [0].SendMessage ("playerJump");
			rightPlayerParts [1].SendMessage ("playerJump");
			GlobalValues.canrightPlayersJump = false;
		}

		for (int i = start; i < rightPlayerParts.Length; i++) {
			rightPlayerParts [i].SendMessage ("startMovement");
		}
	}

	public void onPointerUpRight()
	{

		for (int i = start; i < rightPlayerParts.Length; i++) {
			rightPlayerParts [i].SendMessage ("stopMovement");
		}
	}

	// Start movement of AI right player
	public void onPointerDownRightAI()
	{
		if (GlobalValues.canrightPlayersJump) {
			rightPlayerParts [0].SendMessage ("playerJump");
			rightPlayerParts [1].SendMessage ("playerJump");
			GlobalValues.canrightPlayersJump = false;
		}

		for (int i = start; i < rightPlayerParts.Length; i++) {
			rightPlayerParts [i].SendMessage ("startMovement");
		}
		// Stop movement after a random time
		Invoke ("onPointerUpRightAI", Random.Range(0.2f,0.45f));
	}

	// Stop movement of AI right player and start again after a random time
	public void onPointerUpRightAI()
	{

		for (int i = start; i < rightPlayerParts.Length; i++) {
			rightPlayerParts [i].SendMessage ("stopMovement");
		}
		// Each release schedules the next press, so the AI keeps alternating holds and gaps of 0.2
		// to 0.45 seconds each.
		Invoke ("onPointerDownRightAI", Random.Range(0.2f,0.45f));	
	}
}
