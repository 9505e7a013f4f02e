/*
 * Moves one linear ConfigurableJoint limit between 0 and limit, from held keys or from a touch
 * slider whose value VHydraulic stores. While the SpriteTouchPanelV reports a touch, the signed
 * slider value is the speed. That value also drives a start, loop and end hydraulic sound on this
 * object's AudioSource. Update calls GetInputs only while the RCC_CarControllerV3 allows control.
 */
using UnityEngine;
using UnityEngine.UI;

public class MiniInloaderController : MonoBehaviour {
    public float h_mainSpeed = 0.5f;
    public float h_mainAngularSpeed = 10f;
	public float limit = 0.162f;
    public Rigidbody motionObj;
    ConfigurableJoint motionConfigJoint;
    SoftJointLimit motionSoftJointLimit;

	SpriteTouchPanelV touchDirectionV;
	public Slider vSlider;
	float vValue;

	public AudioClip mStart;
	public AudioClip mLoop;
	public AudioClip mEnd;

	bool mHydraulicOn;
	bool hHydraulicOn;

	AudioSource mAudio;

    void Start()
    {
        motionConfigJoint = motionObj.GetComponent<ConfigurableJoint>();
        // The starting value comes from the linear limit that every write goes to.
        motionSoftJointLimit = motionConfigJoint.linearLimit;
		touchDirectionV = vSlider.GetComponent<SpriteTouchPanelV>();
		mAudio = GetComponent<AudioSource> ();
		mHydraulicOn = true;

    }
	public void VHydraulic(Slider slider){
		vValue = slider.value;
	}
    void GetInputs()
    {
		if (Input.GetKey(KeyCode.LeftShift) && motionSoftJointLimit.limit < limit)
        {
            motionSoftJointLimit.limit += h_mainSpeed * Time.deltaTime;
            motionConfigJoint.linearLimit = motionSoftJointLimit;
        }

		if (Input.GetKey(KeyCode.LeftCommand) && motionSoftJointLimit.limit > 0)
        {
            motionSoftJointLimit.limit -= h_mainSpeed * Time.deltaTime;
            motionConfigJoint.linearLimit = motionSoftJointLimit;
        }
		if (touchDirectionV.touchedV) {
			// A negative vValue lowers the limit and a positive one raises it. With vValue 0.2 the
			// limit grows 0.2 units per second, so it reaches the default 0.162 from 0 in about
			// 0.8 s, and the pitch becomes 0.85.
			if (motionSoftJointLimit.limit > 0 && vValue < 0) {
				motionSoftJointLimit.limit += vValue * Time.deltaTime;
				motionConfigJoint.linearLimit = motionSoftJointLimit;
				mAudio.pitch = 0.65f + vValue * -1f;
			}
			if (motionSoftJointLimit.limit < limit  && vValue > 0) {
				motionSoftJointLimit.limit += vValue * Time.deltaTime;
				motionConfigJoint.linearLimit = motionSoftJointLimit;
				mAudio.pitch = 0.65f + vValue;
			}
		}

		if (!touchDirectionV.touchedV) {
			vSlider.value = 0;
		}


		// The flag stops the start clip from restarting every frame. It is cleared when the start
		// clip plays and set again when the end clip plays.
		if (vValue != 0) {
			if (mHydraulicOn) {
				PlayAudioHydraulicM ();
			}
		} else {
			mAudio.pitch = 1;
			if (!mHydraulicOn) {
				mAudio.clip = mEnd;
				mAudio.Play ();
				mAudio.loop = false;
				mHydraulicOn = true;
			}
		}


	}
	private void PlayAudioHydraulicM () {
		mAudio.clip = mStart;
		mAudio.Play ();
		Invoke ("CallLoopM", 0.3f);
		mHydraulicOn = false;
	}

	private void CallLoopM () {
		if (vValue != 0) {
			mAudio.loop = true;
			mAudio.clip = mLoop;
			mAudio.Play ();
		}
	}


	void Update(){
		if (GetComponent<RCC_CarControllerV3>().canControl){
			GetInputs ();
		}
	}
}
