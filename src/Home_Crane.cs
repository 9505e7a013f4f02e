/*
 * Moves a crane's hydraulics by stepping the limits of ConfigurableJoints while keys are held, so
 * the physics joints follow the changed bounds. Start caches each joint and a copy of the limit it
 * moves. HydraulicInputs steps those copies by speed times frame time and writes them back. Two
 * flags chain the linear cylinders so that the parts move one after another.
 */
using UnityEngine;

public class Home_Crane : MonoBehaviour
{
    public float h_mainSpeed = 0.5f;
    public float h_mainAngularSpeed = 10f;
    public Rigidbody[] angularObj;
    public Rigidbody[] motionObj;
    /// <summary>
    /// Start fills one slot per inspector entry, so angularObj can hold at most four entries and
    /// motionObj at most two.
    /// </summary>
    ConfigurableJoint[] angularConfigJoint = new ConfigurableJoint[4];
    SoftJointLimit[] angularSoftJointLimits = new SoftJointLimit[4];
    ConfigurableJoint[] motionConfigJoint = new ConfigurableJoint[2];
    SoftJointLimit[] motionSoftJointLimits = new SoftJointLimit[2];
    bool activateCylinder = true;
    bool activateSubCylinder;
	int children;
	bool onHydraulic;
	string getInputs;

    void Start()
    {
        for (int i = 0; i < angularObj.Length; i++)
        {
            // Slot 0 moves on its low X angular limit and slots 1 to 3 on their Y angular limit;
            // HydraulicInputs writes back the same property that is read here.
            if (i < 1)
            {
                angularConfigJoint[i] = angularObj[i].GetComponent<ConfigurableJoint>();
                angularSoftJointLimits[i] = angularConfigJoint[i].lowAngularXLimit;
            }
            else
            {
                angularConfigJoint[i] = angularObj[i].GetComponent<ConfigurableJoint>();
                angularSoftJointLimits[i] = angularConfigJoint[i].angularYLimit;
            }
        }


        for (int i = 0; i < motionObj.Length; i++)
        {
            motionConfigJoint[i] = motionObj[i].GetComponent<ConfigurableJoint>();
            motionSoftJointLimits[i] = motionConfigJoint[i].linearLimit;
        }
    }
	
	void HydraulicInputs(){
		// SoftJointLimit is a struct, so each key edits the cached copy and assigns it back to the
		// joint. The bound is checked before the step, so a value can pass it by one frame's step
		// at most. Alpha1 moves slot 0 toward 0, Alpha2 moves it up to 90 and Alpha3 moves it down
		// to -90.
		if (Input.GetKey (KeyCode.Alpha1)) {
			if (angularSoftJointLimits [0].limit > 0) {
				angularSoftJointLimits [0].limit -= h_mainAngularSpeed * Time.deltaTime;
				angularConfigJoint [0].lowAngularXLimit = angularSoftJointLimits [0];
			}
		} 
		if (Input.GetKey (KeyCode.Alpha2)) {
			if (angularSoftJointLimits [0].limit < 90) {
				angularSoftJointLimits [0].limit += h_mainAngularSpeed * Time.deltaTime;
				angularConfigJoint [0].lowAngularXLimit = angularSoftJointLimits [0];
			}
		}
		if (Input.GetKey (KeyCode.Alpha3)) {
			if (angularSoftJointLimits [0].limit > -90) {
				angularSoftJointLimits [0].limit -= h_mainAngularSpeed * Time.deltaTime;
				angularConfigJoint [0].lowAngularXLimit = angularSoftJointLimits [0];
			}
		}

		if (Input.GetKey (KeyCode.Alpha4)) {
			for (int i = 1; i < 4; i++) {
				if (angularSoftJointLimits [i].limit > 0) {
					angularSoftJointLimits [i].limit -= h_mainAngularSpeed * Time.deltaTime;
					angularConfigJoint [i].angularYLimit = angularSoftJointLimits [i];
				}
			}
		}
		if (Input.GetKey (KeyCode.Alpha5)) {
			for (int i = 1; i < 4; i++) {
				if (angularSoftJointLimits [i].limit < 20) {
					angularSoftJointLimits [i].limit += h_mainAngularSpeed * Time.deltaTime;
					angularConfigJoint [i].angularYLimit = angularSoftJointLimits [i];
				}
			}
		}

		// While activateCylinder is false, the main cylinder waits and the sub-cylinder shortens.
		// Once the sub-cylinder reaches 0 the flag turns true and the main cylinder follows.
		if (Input.GetKey (KeyCode.LeftCommand)) {
			if (motionSoftJointLimits [0].limit > 0 && activateCylinder) {
				motionSoftJointLimits [0].limit -= h_mainSpeed * Time.deltaTime;
				motionConfigJoint [0].linearLimit = motionSoftJointLimits [0];
			}

			if (motionSoftJointLimits [1].limit > 0 && activateSubCylinder) {
				motionSoftJointLimits [1].limit -= h_mainSpeed * Time.deltaTime;
				motionConfigJoint [1].linearLimit = motionSoftJointLimits [1];

				if (motionSoftJointLimits [1].limit <= 0) {
					activateCylinder = true;
				} else{
					activateCylinder = false;
				}
				
			}
		}
		// At 0.5 units per second the main cylinder goes from 0 to 1.7 in 3.4 s. Only when it
		// reaches 1.7 does activateSubCylinder let the sub-cylinder extend to 1.25.
		if (Input.GetKey (KeyCode.LeftShift)) {
			if (motionSoftJointLimits [0].limit < 1.7f) {
				motionSoftJointLimits [0].limit += h_mainSpeed * Time.deltaTime;
				motionConfigJoint [0].linearLimit = motionSoftJointLimits [0];
				if (motionSoftJointLimits [0].limit >= 1.7f) {
					activateSubCylinder = true;
				} else{
					activateSubCylinder = false;
				}
			} 
			if (activateSubCylinder && motionSoftJointLimits [1].limit < 1.25f) {
				motionSoftJointLimits [1].limit += h_mainSpeed * Time.deltaTime;
				motionConfigJoint [1].linearLimit = motionSoftJointLimits [1];
			}
		}
	}
	void Update(){
		if (GetComponent<RCC_CarControllerV3>().canControl){
			HydraulicInputs ();

		}

	}
}
