/*
 * Works a loader's arm and bucket by stepping ConfigurableJoint limits while keys are held. Four
 * angular joints move together between 0 and 28 on their low X limit, and one linear joint moves
 * between 0 and 0.5. Update runs this only while the RCC_CarControllerV3 allows control.
 */
using UnityEngine;

public class InloaderController : MonoBehaviour {
    public float h_mainSpeed = 0.5f;
    public float h_mainAngularSpeed = 10f;
    public Rigidbody[] angularObj;
    public Rigidbody motionObj;
    ConfigurableJoint[] angularConfigJoint = new ConfigurableJoint[4];
    SoftJointLimit[] angularSoftJointLimits = new SoftJointLimit[4];
    ConfigurableJoint motionConfigJoint;
    SoftJointLimit motionSoftJointLimit;
    void Start()
    {
        for (int i = 0; i < angularObj.Length; i++)
        {

            angularConfigJoint[i] = angularObj[i].GetComponent<ConfigurableJoint>();
            angularSoftJointLimits[i] = angularConfigJoint[i].lowAngularXLimit;

        }

        // The bucket's key steps start from the linear limit they write.
        motionConfigJoint = motionObj.GetComponent<ConfigurableJoint>();
        motionSoftJointLimit = motionConfigJoint.linearLimit;
    }

    void GetInputs()
    {
		if (Input.GetKey (KeyCode.RightCommand)) {
			// All four slots are stepped, so angularObj needs four entries for Start to fill them.
			// At 10 units per second the full travel from 0 to 28 takes 2.8 s.
			for (int i = 0; i < 4; i++) {
				if (angularSoftJointLimits [i].limit > 0) {
					angularSoftJointLimits [i].limit -= h_mainAngularSpeed * Time.deltaTime;
					angularConfigJoint [i].lowAngularXLimit = angularSoftJointLimits [i];
				}
			}

		}
		if (Input.GetKey (KeyCode.RightShift)) {
			for (int i = 0; i < 4; i++) {
				if (angularSoftJointLimits [i].limit < 28) {
					angularSoftJointLimits [i].limit += h_mainAngularSpeed * Time.deltaTime;
					angularConfigJoint [i].lowAngularXLimit = angularSoftJointLimits [i];
				}
			}

		}

		// The edited struct copy must be assigned back for the joint's limit to change.
		if (Input.GetKey (KeyCode.LeftShift) && motionSoftJointLimit.limit < 0.5f) {
            motionSoftJointLimit.limit += h_mainSpeed * Time.deltaTime;
            motionConfigJoint.linearLimit = motionSoftJointLimit;

        }
			

		if (Input.GetKey (KeyCode.LeftCommand) && motionSoftJointLimit.limit > 0) {
            motionSoftJointLimit.limit -= h_mainSpeed * Time.deltaTime;
            motionConfigJoint.linearLimit = motionSoftJointLimit;
        }
    }
	void Update(){
		if (GetComponent<RCC_CarControllerV3>().canControl){
			GetInputs ();
		}
	}
}
