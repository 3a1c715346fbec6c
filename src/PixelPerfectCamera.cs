/*
 * Once at Start, scales the main camera's size or field of view by reference aspect over screen
 * aspect: a 16:9 reference on a 4:3 screen gives about 1.33.
 */
using UnityEngine;

public class PixelPerfectCamera : MonoBehaviour {

	public float refWidth, refHieght;
	float refRatio, currRatio, ratio;

	void Start () {
		refRatio = refWidth / refHieght;
		currRatio = (Screen.width*1.0f) / (Screen.height*1.0f);

		ratio = refRatio / currRatio;

		if(Camera.main.orthographic)
		{
			Camera.main.orthographicSize *= ratio;
		}
		else
			Camera.main.fieldOfView *= ratio;


	}
}
