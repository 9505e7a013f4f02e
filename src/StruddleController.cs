/*
 * Drives a straddle vehicle's hydraulics through three ConfigurableJoint linear limits. A vertical
 * touch slider moves the main joint, and a horizontal one moves the two hand joints. MainHydraulic
 * and HandHydraulic store the slider values, and GetInputs applies them each physics step while
 * the vehicle is controllable. A shared HydraulicLimit gates lowering of the main joint. Two audio
 * sources play start, loop and end clips for each hydraulic.
 */
using UnityEngine;
using UnityEngine.UI;

public class StruddleController : MonoBehaviour {

	//MAIN
	public Rigidbody[] motionObj;
	private HydraulicLimit hydraulicLimit;
    /// <summary>
    /// These arrays hold three joints, so motionObj needs three entries: 0 and 1 are the hand
    /// joints, and 2 is the main one.
    /// </summary>
    private ConfigurableJoint[] motionConfigJoint = new ConfigurableJoint[3];
    private SoftJointLimit[] motionSoftJointLimits = new SoftJointLimit[3];
    public Slider mainSlider;
	public Slider handSlider;
	private float mainValue;
	private float handValue;
	private bool sliderMain;
	private SpriteTouchPanelH touchDirectionH;
	private SpriteTouchPanelV touchDirectionV;

	//Audio
	public AudioClip mStart;
	public AudioClip mLoop;
	public AudioClip mEnd;
	public AudioClip mWarning;
	public AudioClip hLoop;
	private bool mHydraulicOn;
	private bool hHydraulicOn;
	private AudioSource mAudio;
	private AudioSource hAudio;

	// Use this for initialization
	void Start () {

		//Get References
		for (int i = 0; i < motionObj.Length; i++) {
            motionConfigJoint[i] = motionObj[i].GetComponent<ConfigurableJoint>();
            motionSoftJointLimits[i] = motionConfigJoint[i].linearLimit;
		}
		
		// Start sets mainDown to true, and lowering the main joint is allowed only while it stays
		// true.
		hydraulicLimit = FindObjectOfType<HydraulicLimit> ();
		touchDirectionV = mainSlider.GetComponent<SpriteTouchPanelV>();
		touchDirectionH = handSlider.GetComponent<SpriteTouchPanelH>();
		hydraulicLimit.mainDown = true;
		// Needs at least two AudioSources: the first is for the main hydraulic and the second for
		// the hand.
		AudioSource[] audios = GetComponents<AudioSource>();
		mAudio = audios [0];
		hAudio = audios [1];
		mHydraulicOn = true;
		hHydraulicOn = true;
	}

	//HYDRAULIC SYSTEM
	public void MainHydraulic(Slider slider){

		mainValue = slider.value;

	}

	public void HandHydraulic(Slider slider){

		handValue = slider.value;

	}

	//GET INPUTS
	public void GetInputs(){

		//SLIDER METHOD //Motion[2] = StruddleEnd
		if (touchDirectionV.touchedV) {

			if ( motionSoftJointLimits[2].limit < 2.5f	 && mainValue > 0) {

                    // The main joint's range is 0 to 2.5, and raising is 1.5 times faster than
                    // lowering. For example, mainValue 0.4 over a 0.02 s step adds 0.012.
                    motionSoftJointLimits[2].limit += mainValue * Time.deltaTime * 1.5f;
                    motionConfigJoint[2].linearLimit = motionSoftJointLimits[2];

				mAudio.pitch = 0.65f + mainValue;

			}
			if (motionSoftJointLimits [2].limit > 0f && mainValue < 0f && hydraulicLimit.mainDown) {

                    motionSoftJointLimits[2].limit += mainValue * Time.deltaTime;
                    motionConfigJoint[2].linearLimit = motionSoftJointLimits[2];

				mAudio.pitch = 0.65f + (mainValue*-1);

			}

		}

		//HAND
		if (touchDirectionH.touchedH) {

				// Both hand joints move together within 0 to 0.24, at handValue units per second.
				for (int i = 0; i < 2; i++){

            if (motionSoftJointLimits [i].limit > 0 && handValue < 0) {

                    motionSoftJointLimits [i].limit += handValue * Time.deltaTime;
                    motionConfigJoint [i].linearLimit = motionSoftJointLimits [i];

				hAudio.pitch = 0.75f + (handValue*-1);

            }

            if (motionSoftJointLimits [i].limit < 0.24f && handValue > 0) {

                    motionSoftJointLimits [i].limit += handValue * Time.deltaTime;
                    motionConfigJoint [i].linearLimit = motionSoftJointLimits [i];

				hAudio.pitch = 0.75f + handValue;

            }
				}

		}


		if (touchDirectionV.touchedV == false) {
			mainSlider.value = 0;
		}

		if (touchDirectionH.touchedH == false) {
			handSlider.value = 0;
		}

		//SOUND

		if (mainValue != 0) {
			if(mHydraulicOn  == true){
				PlayAudioHydraulicM ();
			}
		} else {
				mAudio.pitch = 1f;
			if(mHydraulicOn  == false){
				mAudio.clip = mEnd;
				mAudio.Play ();
				mAudio.loop = false;
				mHydraulicOn = true;
			}
		}

		if (handValue != 0) {
			if(hHydraulicOn  == true){
				PlayAudioHydraulicH ();
			}
		} else {
			hAudio.pitch = 1f;
			if(hHydraulicOn  == false){
				// The hand source reuses the main start and end clips; only its loop clip differs.
				hAudio.clip = mEnd;
				hAudio.Play ();
				hAudio.loop = false;
				hHydraulicOn = true;
			}
		}
	}

	private void PlayAudioHydraulicM(){
		mAudio.clip = mStart;
		mAudio.Play ();
		Invoke ("CallLoopM", 0.3f);
		mHydraulicOn = false;
	}

	private void CallLoopM(){
		if (mainValue != 0) {
			mAudio.loop = true;
			mAudio.clip = mLoop;
			mAudio.Play ();
			// If mainDown is false, the warning clip replaces the loop clip on the same source,
			// which is still set to loop.
			if(hydraulicLimit.mainDown == false){
				mAudio.clip = mWarning;
				mAudio.Play ();
			}
		}
	}

	private void PlayAudioHydraulicH(){
		hAudio.clip = mStart;
		hAudio.Play ();
		Invoke ("CallLoopH", 0.3f);
		hHydraulicOn = false;
	}

	private void CallLoopH(){
		if (handValue != 0) {
			hAudio.loop = true;
			hAudio.clip = hLoop;
			hAudio.Play ();
		}
	}

	// Update is called once per frame
	void Update () {
		

	}

	/// <summary>
	/// GetInputs runs on the physics step, where Time.deltaTime returns the fixed timestep.
	/// </summary>
	void FixedUpdate(){

		if(GetComponent<RCC_CarControllerV3>().canControl){
			GetInputs();
		}

	}
	
}
