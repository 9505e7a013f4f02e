/*
 * Raises and lowers a platform by changing the linear limit of a ConfigurableJoint on motionObj.
 * The inputs are the LeftCommand key (lower), the LeftShift key (raise) or a vertical touch
 * slider. Each change also tilts the hydraulicSus pieces to match the new limit. Hydraulic sound
 * runs as start, loop and end clips, tracked by mHydraulicOn. Update calls GetInputs only while
 * the vehicle's canControl is true.
 */
using UnityEngine;
using UnityEngine.UI;

// RCC V3.
public class PlatformTrailerController : MonoBehaviour {

	public Transform[] hydraulicSus;
	public Rigidbody motionObj;
	private ConfigurableJoint motionConfigJoint;
	private SoftJointLimit motionSoftJointLimit;
	public float motionLimit;
	public Slider motionSlider;
	private float motionValue;
	private SpriteTouchPanelV touchDirectionV;
	public float h_mainSpeed = 0.5f;

	//Audio
	public AudioClip mStart;
	public AudioClip mLoop;
	public AudioClip mEnd;
	private bool mHydraulicOn;
	private bool hHydraulicOn;
	private AudioSource mAudio;

	private void Start(){

		//GET
		motionConfigJoint = motionObj.GetComponent<ConfigurableJoint>();
		// SoftJointLimit is a struct, so this is a copy; each change below must be written back to
		// linearLimit to take effect.
		motionSoftJointLimit = motionConfigJoint.linearLimit;
		touchDirectionV = motionSlider.GetComponent<SpriteTouchPanelV>();
		mAudio = GetComponent<AudioSource> ();
		mHydraulicOn = true;

	}

	public void VHydraulic(Slider slider){

		motionValue = slider.value;

	}

	//Get Inputs
	void GetInputs(){

		//Key Input
		if(Input.GetKey(KeyCode.LeftCommand)){

			// The bound is checked before the step, so the limit can pass 0 or motionLimit by up
			// to one frame's step.
			if(motionSoftJointLimit.limit > 0){
				
				motionSoftJointLimit.limit -= h_mainSpeed * Time.deltaTime;
				motionConfigJoint.linearLimit = motionSoftJointLimit;

			}

			//Hydraulic Suspensions
			for (int i = 0; i < hydraulicSus.Length; i++) {

				// The suspension angle follows the limit: a limit of 0 gives -15°, and 0.2 gives
				// 5°.
				Quaternion h = Quaternion.Euler (motionSoftJointLimit.limit * 100 - 15 , 0f , 0f);
				hydraulicSus[i].localRotation = h;

			}
			
		}

		if(Input.GetKey(KeyCode.LeftShift)){

			if(motionSoftJointLimit.limit < motionLimit){
				
				motionSoftJointLimit.limit += h_mainSpeed * Time.deltaTime;
				motionConfigJoint.linearLimit = motionSoftJointLimit;

			}

			//Hydraulic Suspensions
			for (int i = 0; i < hydraulicSus.Length; i++) {

				Quaternion h =  Quaternion.Euler (motionSoftJointLimit.limit * 100 - 15 , 0f , 0f);
				hydraulicSus[i].localRotation = h;

			}
			
		}

		//Touch Input Up
		if(touchDirectionV.touchedV == true){

			//New Hydraulic System
			if (motionSoftJointLimit.limit > 0 && motionValue > 0) {

				// A positive slider value shrinks the limit at motionValue units per second, while
				// a negative value below grows it at the fixed h_mainSpeed.
				motionSoftJointLimit.limit -= motionValue * Time.deltaTime;
				motionConfigJoint.linearLimit = motionSoftJointLimit;

				//Hydraulic Suspensions
				for (int i = 0; i < hydraulicSus.Length; i++) {

						Quaternion h = Quaternion.Euler (motionSoftJointLimit.limit * 100 - 15 , 0f , 0f);
						hydraulicSus[i].localRotation = h;

				}

				// Pitch rises with slider size, e.g. a value of 0.5 gives 1.15.
				mAudio.pitch = 0.65f + motionValue;

			}

			if (motionSoftJointLimit.limit < motionLimit && motionValue < 0) {

				motionSoftJointLimit.limit += h_mainSpeed * Time.deltaTime;
				motionConfigJoint.linearLimit = motionSoftJointLimit;

				//Hydraulic Suspensions
				for (int i = 0; i < hydraulicSus.Length; i++) {

						Quaternion h = Quaternion.Euler (motionSoftJointLimit.limit * 100 - 15 , 0f , 0f);
						hydraulicSus[i].localRotation = h;

				}

				mAudio.pitch = 0.65f + (motionValue*-1);

			}
		}

		if(touchDirectionV.touchedV == false) {
			motionSlider.value = 0;
		}

		//SOUND
		if (motionValue != 0) {
			// mHydraulicOn true means idle. The start clip plays once when the value leaves 0, and
			// the end clip plays once when it returns to 0, resetting the flag.
			if(mHydraulicOn == true){
				PlayAudioHydraulicM ();
			}
		} else {
			mAudio.pitch = 1f;
			if(mHydraulicOn == false){
				mAudio.clip = mEnd;
				mAudio.Play ();
				mAudio.loop = false;
				mHydraulicOn = true;
			}
		}
	}
	 
	private void PlayAudioHydraulicM(){
		mAudio.clip = mStart;
		mAudio.Play ();
		// After 0.3 s, CallLoopM switches to the looping clip, but only if the slider is still off
		// zero.
		Invoke ("CallLoopM", 0.3f);
		mHydraulicOn = false;
	}

	private void CallLoopM(){
		if (motionValue != 0) {
			mAudio.loop = true;
			mAudio.clip = mLoop;
			mAudio.Play ();
		}
	}

	void Update(){
		
		if(GetComponent<RCC_CarControllerV3>().canControl){
			GetInputs();
		}
		
	}

	
}
