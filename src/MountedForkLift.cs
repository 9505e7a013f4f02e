/*
 * Controls a mounted fork with two telescoping linear stages and two chained tilt joints by
 * stepping ConfigurableJoint limits from held keys or from two touch sliders. Within each pair,
 * one joint moves only once the other sits at its end, so the parts move in turn. Slider input is
 * refused while the ReduceMass on massReduce reports mounted, and a warning clip plays instead.
 * Two AudioSources follow the slider values through start, loop and end clips, and GetInputs runs
 * from FixedUpdate while the RCC_CarControllerV3 allows control.
 */
using UnityEngine;
using UnityEngine.UI;

public class MountedForkLift : MonoBehaviour
{
    public Rigidbody[] angularObj;
    public Rigidbody[] motionObj;
    public float barLimit;
    public float forkLimit;

    public float h_mainSpeed = 0.5f;
    public float h_mainAngularSpeed = 10f;

    /// <summary>
    /// Start fills slot i of both pairs in one loop over motionObj, and it reads the angular slot
    /// only when angularObj is not empty.
    /// </summary>
    ConfigurableJoint[] angularConfigJoint = new ConfigurableJoint[2];
    SoftJointLimit[] angularSoftJointLimits = new SoftJointLimit[2];

    ConfigurableJoint[] motionConfigJoints = new ConfigurableJoint[2];
    SoftJointLimit[] motionSoftJointLimits = new SoftJointLimit[2];

	public Slider vSlider;
	public Slider hSlider;
	float vValue;
	float hValue;

	SpriteTouchPanelH touchDirectionH;
	SpriteTouchPanelV touchDirectionV;

	public AudioClip mStart;
	public AudioClip mLoop;
	public AudioClip mEnd;

	public AudioClip mWarning;
	public AudioClip hLoop;
	bool mHydraulicOn;
	bool hHydraulicOn;

	AudioSource mAudio;
	AudioSource hAudio;

	public GameObject massReduce;
	ReduceMass mountedFork;

    void Start()
	{
		for (int i = 0; i < motionObj.Length; i++) {

			if(angularObj.Length != 0){
			angularConfigJoint [i] = angularObj [i].GetComponent<ConfigurableJoint> ();
			angularSoftJointLimits [i] = angularConfigJoint [i].lowAngularXLimit;
			}

			motionConfigJoints [i] = motionObj [i].GetComponent<ConfigurableJoint> ();
			motionSoftJointLimits [i] = motionConfigJoints [i].linearLimit;

		}
			
		touchDirectionV = vSlider.GetComponent<SpriteTouchPanelV>();
		touchDirectionH = hSlider.GetComponent<SpriteTouchPanelH>();


		// The first AudioSource serves the vertical slider and the second the horizontal one, so
		// the object needs at least two.
		AudioSource[] audios = GetComponents<AudioSource> ();
		mAudio = audios [0];
		hAudio = audios [1];


		mHydraulicOn = true;
		hHydraulicOn = true;


		if (massReduce) {
			mountedFork = massReduce.GetComponent<ReduceMass> ();
		}
	}

	public void VHydraulic(Slider slider){
		vValue = slider.value;
	}
	public void HHydraulic(Slider slider){
		hValue = slider.value;
	}
	void GetInputs()
    {
			// When tilting down, joint 1 goes first, to its floor of 1, and joint 0 moves only
			// while joint 1 is below 1.01. At 10 units per second, joint 1 needs about 8.85 s to
			// come down from 89.5 before joint 0 starts.
			if (Input.GetKey (KeyCode.RightShift)) {
				if (angularSoftJointLimits [0].limit > 1 && angularSoftJointLimits [1].limit < 1.01f) {
					angularSoftJointLimits [0].limit -= h_mainAngularSpeed * Time.deltaTime;
					angularConfigJoint [0].lowAngularXLimit = angularSoftJointLimits [0];
				}
				if (angularSoftJointLimits [1].limit > 1) {
					angularSoftJointLimits [1].limit -= h_mainAngularSpeed * Time.deltaTime;
					angularConfigJoint [1].lowAngularXLimit = angularSoftJointLimits [1];
				}
			}

			// Tilting up reverses the order: joint 0 climbs to 89.5, and joint 1 starts once joint
			// 0 is past 89.4, just under that stop.
			if (Input.GetKey (KeyCode.RightCommand)) {
				if (angularSoftJointLimits [0].limit < 89.5f) {
					angularSoftJointLimits [0].limit += h_mainAngularSpeed * Time.deltaTime;
					angularConfigJoint [0].lowAngularXLimit = angularSoftJointLimits [0];
				}
				if (angularSoftJointLimits [0].limit > 89.4f && angularSoftJointLimits [1].limit < 89.5f) {
					angularSoftJointLimits [1].limit += h_mainAngularSpeed * Time.deltaTime;
					angularConfigJoint [1].lowAngularXLimit = angularSoftJointLimits [1];
				}
			}

			// When retracting, stage 0 shortens first and stage 1 follows only once stage 0 is
			// under 0.01.
			if (Input.GetKey (KeyCode.LeftCommand)) {
				if (motionSoftJointLimits [0].limit > 0) {
					motionSoftJointLimits [0].limit -= h_mainSpeed * Time.deltaTime;
					motionConfigJoints [0].linearLimit = motionSoftJointLimits [0];
				}				
				if (motionSoftJointLimits [1].limit > 0 && motionSoftJointLimits [0].limit < 0.01f) {
					motionSoftJointLimits [1].limit -= h_mainSpeed * Time.deltaTime;
					motionConfigJoints [1].linearLimit = motionSoftJointLimits [1];
				}
			}

			// When extending, stage 1 grows to barLimit first, and stage 0 grows toward forkLimit
			// once stage 1 is within 0.001 of barLimit.
			if (Input.GetKey (KeyCode.LeftShift)) {
				if (motionSoftJointLimits [1].limit < barLimit) {
					motionSoftJointLimits [1].limit += h_mainSpeed * Time.deltaTime;
					motionConfigJoints [1].linearLimit = motionSoftJointLimits [1];
				}


				if (motionSoftJointLimits [0].limit < forkLimit && motionSoftJointLimits [1].limit > barLimit - 0.001f) {
					motionSoftJointLimits [0].limit += h_mainSpeed * Time.deltaTime;
					motionConfigJoints [0].linearLimit = motionSoftJointLimits [0];
				}
			}

		/*			PLUG V&H					*/

		if (touchDirectionV.touchedV) {
			// A positive vValue shortens the stages, stage 0 first, and a negative one lengthens
			// them, stage 1 first, with the same hand-over thresholds as the keys.
			if (!mountedFork.mounted) {
				if (motionSoftJointLimits [0].limit > 0 && vValue > 0) {
					motionSoftJointLimits [0].limit -= vValue * Time.deltaTime;
					motionConfigJoints [0].linearLimit = motionSoftJointLimits [0];
					mAudio.pitch = 0.65f + vValue;
				}		
				if (motionSoftJointLimits [1].limit > 0 && motionSoftJointLimits [0].limit < 0.01f && vValue > 0) {
					motionSoftJointLimits [1].limit -= vValue * Time.deltaTime;
					motionConfigJoints [1].linearLimit = motionSoftJointLimits [1];
					mAudio.pitch = 0.65f + vValue;
				}
				if (motionSoftJointLimits [1].limit < barLimit  && vValue < 0) {
					motionSoftJointLimits [1].limit -= vValue * Time.deltaTime;
					motionConfigJoints [1].linearLimit = motionSoftJointLimits [1];
					mAudio.pitch = 0.65f + vValue*-1f;
				}
				if (motionSoftJointLimits [0].limit < forkLimit && motionSoftJointLimits [1].limit > barLimit - 0.001f && vValue < 0) {
					motionSoftJointLimits [0].limit -= vValue * Time.deltaTime;
					motionConfigJoints [0].linearLimit = motionSoftJointLimits [0];
					mAudio.pitch = 0.65f + vValue*-1f;
				}
			} else {
				// While mounted, no limit moves, and the warning clip is started on each step that
				// the panel stays touched.
				mAudio.clip = mWarning;
				mAudio.Play ();
			}
		}


		if (touchDirectionH.touchedH) {
			if (!mountedFork.mounted) {
				if (angularSoftJointLimits [0].limit > 1 && angularSoftJointLimits [1].limit < 1.01f && hValue > 0) {
					angularSoftJointLimits [0].limit -= hValue * Time.deltaTime;
					angularConfigJoint [0].lowAngularXLimit = angularSoftJointLimits [0];
					// Angular pitch uses a twentieth of the slider value: hValue 1 gives 0.75 +
					// 0.05 = 0.8, against 1.65 for the vertical slider at vValue 1.
					hAudio.pitch = 0.75f + hValue * 0.05f;
				}
				if (angularSoftJointLimits [1].limit > 1 && hValue > 0) {
					angularSoftJointLimits [1].limit -= hValue * Time.deltaTime;
					angularConfigJoint [1].lowAngularXLimit = angularSoftJointLimits [1];
					hAudio.pitch = 0.75f + hValue * 0.05f;
				}

				if (angularSoftJointLimits [0].limit < 89.5f && hValue < 0) {
					angularSoftJointLimits [0].limit -= hValue * Time.deltaTime;
					angularConfigJoint [0].lowAngularXLimit = angularSoftJointLimits [0];
					hAudio.pitch = 0.75f + hValue * -0.05f;
				}
				if (angularSoftJointLimits [0].limit > 89.4f && angularSoftJointLimits [1].limit < 89.5f && hValue < 0) {
					angularSoftJointLimits [1].limit -= hValue * Time.deltaTime;
					angularConfigJoint [1].lowAngularXLimit = angularSoftJointLimits [1];
					hAudio.pitch = 0.75f + hValue * -0.05f;
				}
			} else {
				hAudio.clip = mWarning;
				hAudio.Play ();
			}
		}

		if (!touchDirectionV.touchedV) {
			vSlider.value = 0;
		}
		if (!touchDirectionH.touchedH) {
			hSlider.value = 0;
		}

		// The flag lets the start clip play once per movement and is set again when the value
		// returns to 0 and the end clip plays.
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

		if (hValue != 0) {
			if (hHydraulicOn) {
				PlayAudioHydraulicH ();
			}
		} else {
			hAudio.pitch = 1;
			if (!hHydraulicOn) {
				hAudio.clip = mEnd;
				hAudio.Play ();
				hAudio.loop = false;
				hHydraulicOn = true;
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
	private void PlayAudioHydraulicH () {
		hAudio.clip = mStart;
		hAudio.Play ();
		Invoke ("CallLoopH", 0.3f);
		hHydraulicOn = false;

	}

	private void CallLoopH () {
		if (hValue != 0) {
			hAudio.loop = true;
			hAudio.clip = hLoop;
			hAudio.Play ();
		}
	}
	void Update(){
	}
	/// <summary>
	/// This runs on the physics step, where Time.deltaTime gives the fixed step. With a 0.02 s
	/// step, h_mainSpeed 0.5 moves a stage by 0.01 per call.
	/// </summary>
	void FixedUpdate(){
		if (GetComponent<RCC_CarControllerV3>().canControl){
			GetInputs ();
		}
	}
}
