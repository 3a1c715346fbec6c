/*
 * Each physics step, a player tagged Left Players or Right Players checks whether the ball is more
 * than 0.65 units past it in x: rightward for left players and leftward for right players. Once it
 * is, collisions between each listed player collider and the ball are restored, and the side's
 * shared flag is set so the check stops.
 */
using UnityEngine;

public class RestoreForces : MonoBehaviour {

	public GameObject ball;
	Collider2D ballCollider;
	Vector2 direction;
	public Collider2D[] playerColliders;

	void Start () {
		ballCollider = ball.GetComponent<Collider2D> ();
	}

	// Re-enable ball collisions once the ball has passed the player
	void FixedUpdate () {
		if (gameObject.tag == "Left Players")
        {
			if (!GlobalValues.enableLeftPlayerPhysics) {
				direction = ball.transform.position - transform.position;
				// For example, a player at x 1.0 and the ball at 1.7 give 0.7, which is past the
				// 0.65 threshold.
				if (direction.x > 0.65f) {
					for (int i = 0; i < playerColliders.Length; i++) {
						Physics2D.IgnoreCollision (playerColliders [i], ballCollider, false);
					}
					GlobalValues.enableLeftPlayerPhysics = true;
				}
            }

        }

		else if (gameObject.tag == "Right Players")
        {
			if (!GlobalValues.enableRightPlayerPhysics) {
				direction = ball.transform.position - transform.position;
				if (direction.x < -0.65f) {
					for (int i = 0; i < playerColliders.Length; i++) {
						Physics2D.IgnoreCollision (playerColliders [i], ballCollider, false);
					}
					GlobalValues.enableRightPlayerPhysics = true;
				}
			}
		}

    }
}
