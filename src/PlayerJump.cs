using UnityEngine;

/// <summary>
/// On a player's body: receives PlayerPhysics' playerJump, and lets its side jump again once it lands
/// on the ground.
/// </summary>
public class PlayerJump : MonoBehaviour {

	public float force;

	public void playerJump () {
		GetComponent<Rigidbody2D> ().AddForce (new Vector2 (0f, force), ForceMode2D.Impulse);
	}

	void OnCollisionEnter2D (Collision2D col) {
		if (col.gameObject.tag == "Ground") {
			if (gameObject.tag == "Left Players") {
				GlobalValues.canleftPlayersJump = true;
			} else if (gameObject.tag == "Right Players") {
				GlobalValues.canrightPlayersJump = true;
			}
		}
	}
}
