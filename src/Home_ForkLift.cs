/*
 * Raises and lowers a fork, and moves an optional bar, by stepping the linear limits of their
 * ConfigurableJoints from held keys or from two touch sliders. VHydraulic and HHydraulic store
 * slider values. GetInputs uses each value as a signed speed while the matching touch panel
 * reports a touch. The same values drive two AudioSources through start, loop and end clips, with
 * a flag per source. Update calls GetInputs only while the RCC_CarControllerV3 allows control.
 */
using UnityEngine;
using UnityEngine.UI;

public class Home_ForkLift : MonoBehaviour
{
    public float moveLimit;
    public float h_mainSpeed = 0.5f;
    ConfigurableJoint forkConfig;
    SoftJointLimit forkLimit;
    ConfigurableJoint barConfig;
    SoftJointLimit barLimit;
    public Rigidbody fork;
    public Rigidbody bar;

	public Slider vSlider;
	public Slider hSlider;
	float vValue;
	float hValue;

	SpriteTouchPanelH touchDirectionH;
	SpriteTouchPanelV touchDirectionV;

	public AudioClip mStart;
	public AudioClip mLoop;
	public AudioClip mEnd;
	public AudioClip hLoop;
	bool mHydraulicOn;
	bool hHydraulicOn;

	AudioSource mAudio;
	AudioSource hAudio;

	float barMoveLimit = 1.425f;

    void Start()
    {
        forkConfig = fork.GetComponent<ConfigurableJoint>();
        forkLimit = forkConfig.linearLimit;
        // The bar is optional, and its joint is looked up only when it is assigned.
        if (bar)
        {
            barConfig = bar.GetComponent<ConfigurableJoint>();
            barLimit = barConfig.linearLimit;
        }


		touchDirectionV = vSlider.GetComponent<SpriteTouchPanelV>();
		touchDirectionH = hSlider.GetComponent<SpriteTouchPanelH>();

		// The object needs at least two AudioSource components: the first serves the vertical
		// slider and the second the horizontal one.
		AudioSource[] audios = GetComponents<AudioSource> ();
		mAudio = audios [0];
		hAudio = audios [1];
		mHydraulicOn = true;
		hHydraulicOn = true;
    
    }

	public void VHydraulic(Slider slider){
		vValue = slider.value;
	}
	public void HHydraulic(Slider slider){
		hValue = slider.value;
	}
	void GetInputs()
    {
		if (Input.GetKey(KeyCode.LeftCommand) && forkLimit.limit > 0)
        {
            forkLimit.limit -= h_mainSpeed * Time.deltaTime;
            forkConfig.linearLimit = forkLimit;
        }
		if (Input.GetKey(KeyCode.LeftShift) && forkLimit.limit < moveLimit)
        {
            forkLimit.limit += h_mainSpeed * Time.deltaTime;
            forkConfig.linearLimit = forkLimit;
        }
		if (Input.GetKey(KeyCode.RightCommand) && barLimit.limit > 0)
        {
            barLimit.limit -= h_mainSpeed * Time.deltaTime;
            barConfig.linearLimit = barLimit;
        }
		if (bar && Input.GetKey(KeyCode.RightShift) && barLimit.limit < barMoveLimit)
        {
            barLimit.limit += h_mainSpeed * Time.deltaTime;
            barConfig.linearLimit = barLimit;
        }

		/*			PLUG V&H					*/

		if (touchDirectionV.touchedV) {
			// The slider value gives both direction and speed: vValue -0.5 lowers the limit by 0.5
			// units per second and sets the pitch to 0.65 + 0.5 = 1.15.
			if (forkLimit.limit > 0 && vValue < 0) {
				forkLimit.limit += vValue * Time.deltaTime;
				forkConfig.linearLimit = forkLimit;
				mAudio.pitch = 0.65f + vValue * -1f;
			}
			if (forkLimit.limit < moveLimit && vValue > 0) {
				forkLimit.limit += vValue * Time.deltaTime;
				forkConfig.linearLimit = forkLimit;
				mAudio.pitch = 0.65f + vValue;
			}
		}

		if (touchDirectionH.touchedH) {
			if (barLimit.limit > 0 && hValue < 0) {
				barLimit.limit += hValue * Time.deltaTime;
				barConfig.linearLimit = barLimit;
				hAudio.pitch = 0.75f + hValue*-1;
			}
			if (bar && barLimit.limit < barMoveLimit  && hValue > 0) {
				barLimit.limit += hValue * Time.deltaTime;
				barConfig.linearLimit = barLimit;
				hAudio.pitch = 0.75f + hValue;
			}
		}

		// Releasing a panel puts its slider back to 0.
		if (!touchDirectionV.touchedV) {
			vSlider.value = 0;
		}
		if (!touchDirectionH.touchedH) {
			hSlider.value = 0;
		}

		// A true mHydraulicOn means the start clip has not yet played for this movement.
		// PlayAudioHydraulicM clears the flag, and when vValue returns to 0 the end clip plays
		// once and sets it again.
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

	/// <summary>
	/// This runs 0.3 s after the start clip; if the slider is already back at 0 by then, no loop
	/// begins.
	/// </summary>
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
		if (GetComponent<RCC_CarControllerV3>().canControl){
			GetInputs ();
		}
	}
}
