/*
 * Drives a HingeJoint2D motor between speed min on startMovement and max on stopMovement.
 * JointMotor2D is a struct, so each change is written back to the joint.
 */
using UnityEngine;

public class Movement : MonoBehaviour {

	HingeJoint2D hingeJointObj;
	JointMotor2D jointMotorObj;
	public float min, max;

	void Start () {
		hingeJointObj = GetComponent <HingeJoint2D> ();
		jointMotorObj = hingeJointObj.motor;
	
	}

	public void startMovement(){
		jointMotorObj.motorSpeed = min;
		hingeJointObj.motor = jointMotorObj;
	}

	public void stopMovement(){
		jointMotorObj.motorSpeed = max;
		hingeJointObj.motor = jointMotorObj;
	}
}
