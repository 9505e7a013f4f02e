/*
 * Moves a set of bodies by changing their ConfigurableJoint limits, using keyboard keys and five
 * touch sliders, and plays a start, loop and end hydraulic sound on three channels. Start caches
 * each joint and a copy of its limit. GetInputs runs from FixedUpdate only while canControl is
 * set; it edits the copy and assigns it back to the joint, because SoftJointLimit is a struct. The
 * slider callbacks only store values, which GetInputs reads on the next physics step.
 */
using UnityEngine;
using UnityEngine.UI;

public class BridgeErectorController : MonoBehaviour
{
    /// <summary>
    /// Bodies whose lowAngularXLimit is driven. The angular loops always use indices 0 to 3, so
    /// four entries with joints are expected.
    /// </summary>
    public Rigidbody[] angularObj;
    /// <summary>
    /// Bodies whose linearLimit is driven. Indices 0 to 3 are moved, and index 2's position also
    /// sets the stand bound. A sixth entry would overflow motionConfigJoints in Start.
    /// </summary>
    public Rigidbody[] motionObj;

    /// <summary>
    /// Cached joints and working copies of their limits; each change goes to the copy and is then
    /// pushed back to the joint.
    /// </summary>
    ConfigurableJoint[] angularConfigJoint = new ConfigurableJoint[4];
    SoftJointLimit[] angularSoftJointLimits = new SoftJointLimit[4];

    ConfigurableJoint[] motionConfigJoints = new ConfigurableJoint[5];
    SoftJointLimit[] motionSoftJointLimits = new SoftJointLimit[5];

    public float h_mainSpeed = 0.5f;
    public float h_mainAngularSpeed = 10f;

    /// <summary>
    /// Upper bounds for motion joints 0, 1 and 3. freeStandLimit is recomputed from positions on
    /// every GetInputs call.
    /// </summary>
    public float freeLiftLimit, mainLiftLimit, freeStandLimit, mainHandLimit;

    public Slider freeLifterSlider, mainLifterSlider, standerSlider, mainHandSlider, handSlider;
    /// <summary>
    /// Last value set by each slider callback. The sign picks the direction, and the size is both
    /// the rate per second and a pitch offset.
    /// </summary>
    float freeLiftValue, mainLiftValue, standValue, mainHandValue, handValue;

    /// <summary>
    /// Panels on the slider objects. Their touchedV/touchedH flags gate movement and decide when a
    /// slider is set back to 0.
    /// </summary>
    SpriteTouchPanelV touchDirectionMainHand;
    SpriteTouchPanelH touchDirectionHand;
    SpriteTouchPanelV touchDirectionFreeLift;
    SpriteTouchPanelH touchDirectionMainLift;
    SpriteTouchPanelV touchDirectionStand;

    public AudioClip mStart, mLoop, mEnd, vLoop, hLoop;

    //Audio


    bool mHydraulicOn, vHydraulicOn, hHydraulicOn;
    /// <summary>
    /// The sources are taken in component order. mAudio serves main lift and main hand, vAudio
    /// serves free lift, and hAudio serves stand and holder hand. The flags above are true while a
    /// channel is idle and false while it is running.
    /// </summary>
    AudioSource mAudio, vAudio, hAudio;


    // Use this for initialization
    void Start()
    {
        #region Linear part
        for (int i = 0; i < motionObj.Length; i++)
        {
            // Reads the limit once; after this, the copy is the value that gets edited.
            motionConfigJoints[i] = motionObj[i].GetComponent<ConfigurableJoint>();
            motionSoftJointLimits[i] = motionConfigJoints[i].linearLimit;
        }
        #endregion
        #region Angular part 
        for (int i = 0; i < angularObj.Length; i++)
        {
            angularConfigJoint[i] = angularObj[i].GetComponent<ConfigurableJoint>();
            angularSoftJointLimits[i] = angularConfigJoint[i].lowAngularXLimit;
        }
        #endregion
        touchDirectionMainHand = mainHandSlider.GetComponent<SpriteTouchPanelV>();
        touchDirectionHand = handSlider.GetComponent<SpriteTouchPanelH>();

        touchDirectionFreeLift = freeLifterSlider.GetComponent<SpriteTouchPanelV>();
        touchDirectionMainLift = mainLifterSlider.GetComponent<SpriteTouchPanelH>();

        touchDirectionStand = standerSlider.GetComponent<SpriteTouchPanelV>();
        // Needs at least three AudioSources on this GameObject, in channel order.
        AudioSource[] audioSources = GetComponents<AudioSource>();
        mAudio = audioSources[0];
        vAudio = audioSources[1];
        hAudio = audioSources[2];
        mHydraulicOn = true;
        vHydraulicOn = true;
        hHydraulicOn = true;
    }

    /// <summary>
    /// The callbacks only record the value; the joints move later, in GetInputs.
    /// </summary>
    public void FreeLifer(Slider slider)
    {
        freeLiftValue = slider.value;
    }

    public void MainLifer(Slider slider)
    {
        mainLiftValue = slider.value;
    }

    public void MoveStander(Slider slider)
    {
        standValue = slider.value;
    }


    public void MainHand(Slider slider)
    {
        mainHandValue = slider.value;
    }

    public void HolderHand(Slider slider)
    {

        handValue = slider.value;
    }



    /// <summary>
    /// Runs once per physics step. Keys change limits at a fixed rate, and sliders change them by
    /// their value per second; both can act in the same step. Each bound is tested before the step
    /// is applied, so a limit can pass its bound by one step. For example, 0.005 − 0.5 × 0.02 gives
    /// −0.005.
    /// </summary>
    void GetInputs()
    {
        #region Get input from keyboard

        #region Linear part
        // Command lowers joint 0 and Shift raises it, within 0 to freeLiftLimit. The right-hand
        // keys do the same for joint 1, whose floor is 0.01.
        if (Input.GetKey(KeyCode.LeftCommand))
        {
            if (motionSoftJointLimits[0].limit > 0)
            {
                motionSoftJointLimits[0].limit -= h_mainSpeed * Time.deltaTime;
                motionConfigJoints[0].linearLimit = motionSoftJointLimits[0];
            }
        }
        if (Input.GetKey(KeyCode.LeftShift))
        {
            if (motionSoftJointLimits[0].limit < freeLiftLimit)
            {
                motionSoftJointLimits[0].limit += h_mainSpeed * Time.deltaTime;
                motionConfigJoints[0].linearLimit = motionSoftJointLimits[0];
            }
        }
        if (Input.GetKey(KeyCode.RightCommand))
        {
            if (motionSoftJointLimits[1].limit > 0.01f)
            {
                motionSoftJointLimits[1].limit -= h_mainSpeed * Time.deltaTime;
                motionConfigJoints[1].linearLimit = motionSoftJointLimits[1];
            }
        }
        if (Input.GetKey(KeyCode.RightShift))
        {
            if (motionSoftJointLimits[1].limit < mainLiftLimit)
            {
                motionSoftJointLimits[1].limit += h_mainSpeed * Time.deltaTime;
                motionConfigJoints[1].linearLimit = motionSoftJointLimits[1];
            }
        }
        // The stand range follows where body 2 sits on z: this object at z 10 and body 2 at z 5
        // give (10 − 5 − 16.99) × −1 = 11.99, so the upper bound below is 22.99.
        freeStandLimit = ((transform.position.z - motionObj[2].transform.position.z - 16.99f) * -1);
        if (Input.GetKey(KeyCode.LeftBracket))
        {
            if (motionSoftJointLimits[2].limit > 0.0f)
            {
                motionSoftJointLimits[2].limit -= h_mainSpeed * Time.deltaTime;
                motionConfigJoints[2].linearLimit = motionSoftJointLimits[2];
            }
        }
        if (Input.GetKey(KeyCode.RightBracket))
        {
            if (motionSoftJointLimits[2].limit < freeStandLimit + 11)
            {
                motionSoftJointLimits[2].limit += h_mainSpeed * Time.deltaTime;
                motionConfigJoints[2].linearLimit = motionSoftJointLimits[2];
            }
        }

        if (Input.GetKey(KeyCode.Alpha1))
        {
            if (motionSoftJointLimits[3].limit > 0)
            {
                motionSoftJointLimits[3].limit -= h_mainSpeed * Time.deltaTime;
                motionConfigJoints[3].linearLimit = motionSoftJointLimits[3];
            }
        }
        if (Input.GetKey(KeyCode.Alpha2))
        {
            if (motionSoftJointLimits[3].limit < mainHandLimit)
            {
                motionSoftJointLimits[3].limit += h_mainSpeed * Time.deltaTime;
                motionConfigJoints[3].linearLimit = motionSoftJointLimits[3];
            }
        }

        #endregion

        #region Angular part
        // Keys 0 and 9 step all four angular limits together, but each is clamped to 0 to 9.5 on
        // its own. Joints that start with different limits therefore stay apart until one reaches
        // a bound.
        if (Input.GetKey(KeyCode.Alpha0))
        {
            for (int i = 0; i < 4; i++)
            {
                if (angularSoftJointLimits[i].limit > 0)
                {
                    angularSoftJointLimits[i].limit -= h_mainAngularSpeed * Time.deltaTime;
                    angularConfigJoint[i].lowAngularXLimit = angularSoftJointLimits[i];
                }
            }

        }
        if (Input.GetKey(KeyCode.Alpha9))
        {
            for (int i = 0; i < 4; i++)
            {
                if (angularSoftJointLimits[i].limit < 9.5f)
                {
                    angularSoftJointLimits[i].limit += h_mainAngularSpeed * Time.deltaTime;
                    angularConfigJoint[i].lowAngularXLimit = angularSoftJointLimits[i];
                }
            }

        }

        #endregion
        #endregion

        #region Get input from touch down

        #region Linear part
        // The touch path adds the slider value directly. Each branch tests both the bound and the
        // sign, so a value of 0 moves nothing.
        if (touchDirectionMainHand.touchedV)
        {
            if (motionSoftJointLimits[3].limit > 0 && mainHandValue < 0)
            {
                motionSoftJointLimits[3].limit += mainHandValue * Time.deltaTime;
                motionConfigJoints[3].linearLimit = motionSoftJointLimits[3];
                // Pitch grows with speed in either direction: −0.5 and 0.5 both give 0.65 + 0.5 =
                // 1.15.
                mAudio.pitch = 0.65f + (mainHandValue * -1f);
            }
            if (motionSoftJointLimits[3].limit < mainHandLimit && mainHandValue > 0)
            {
                motionSoftJointLimits[3].limit += mainHandValue * Time.deltaTime;
                motionConfigJoints[3].linearLimit = motionSoftJointLimits[3];
                mAudio.pitch = 0.65f + (mainHandValue);
            }
        }

        #endregion

        #region Angular part 
        // The holder hand slider drives all four angular limits. Pitch changes only 0.025 per
        // unit, so a value of 4 gives 0.85.
        if (touchDirectionHand.touchedH)
        {
            for (int i = 0; i < 4; i++)
            {
                if (angularSoftJointLimits[i].limit > 0 && handValue < 0)
                {
                    angularSoftJointLimits[i].limit += handValue * Time.deltaTime;
                    angularConfigJoint[i].lowAngularXLimit = angularSoftJointLimits[i];
                    hAudio.pitch = 0.75f + (handValue * -0.025f);
                }
                if (angularSoftJointLimits[i].limit < 9.5f && handValue > 0)
                {
                    angularSoftJointLimits[i].limit += handValue * Time.deltaTime;
                    angularConfigJoint[i].lowAngularXLimit = angularSoftJointLimits[i];
                    hAudio.pitch = 0.75f + (handValue * 0.025f);
                }
            }

        }

        #endregion

        #region Linear part
        if (touchDirectionFreeLift.touchedV)
        {
            if (motionSoftJointLimits[0].limit > 0 && freeLiftValue < 0)
            {
                motionSoftJointLimits[0].limit += freeLiftValue * Time.deltaTime;
                motionConfigJoints[0].linearLimit = motionSoftJointLimits[0];
                vAudio.pitch = 0.75f + (freeLiftValue * -1f);
            }
            if (motionSoftJointLimits[0].limit < freeLiftLimit && freeLiftValue > 0)
            {
                motionSoftJointLimits[0].limit += freeLiftValue * Time.deltaTime;
                motionConfigJoints[0].linearLimit = motionSoftJointLimits[0];
                vAudio.pitch = 0.75f + (freeLiftValue);
            }

        }
        // Main lift shares mAudio with main hand. Because it is handled later, its pitch replaces
        // the main-hand pitch when both are active.
        if (touchDirectionMainLift.touchedH)
        {
            if (motionSoftJointLimits[1].limit > 0.01f && mainLiftValue < 0)
            {
                motionSoftJointLimits[1].limit += mainLiftValue * Time.deltaTime;
                motionConfigJoints[1].linearLimit = motionSoftJointLimits[1];
                mAudio.pitch = 0.65f + (mainLiftValue * -1f);
            }

            if (motionSoftJointLimits[1].limit < mainLiftLimit && mainLiftValue > 0)
            {
                motionSoftJointLimits[1].limit += mainLiftValue * Time.deltaTime;
                motionConfigJoints[1].linearLimit = motionSoftJointLimits[1];
                mAudio.pitch = 0.65f + (mainLiftValue);
            }
        }

        // Stand shares hAudio with the holder hand and sets the pitch last. Its upper bound uses
        // the freeStandLimit computed earlier in this step.
        if (touchDirectionStand.touchedV)
        {
            if (motionSoftJointLimits[2].limit > 0.0f && standValue < 0)
            {
                motionSoftJointLimits[2].limit += standValue * Time.deltaTime;
                motionConfigJoints[2].linearLimit = motionSoftJointLimits[2];
                hAudio.pitch = 0.75f + (standValue * -1f);
            }
            if (motionSoftJointLimits[2].limit < freeStandLimit + 11 && standValue > 0)
            {
                motionSoftJointLimits[2].limit += standValue * Time.deltaTime;
                motionConfigJoints[2].linearLimit = motionSoftJointLimits[2];
                hAudio.pitch = 0.75f + (standValue);
            }
        }

        #endregion

        #endregion

        #region Resetting the Sliders 
        // Each untouched panel has its slider set to 0 on every step. The stored value fields
        // change only through their callbacks.
        if (!touchDirectionMainHand.touchedV)
        {
            mainHandSlider.value = 0;
        }
        if (!touchDirectionHand.touchedH)
        {
            handSlider.value = 0;
        }
        if (!touchDirectionFreeLift.touchedV)
        {
            freeLifterSlider.value = 0;
        }
        if (!touchDirectionMainLift.touchedH)
        {
            mainLifterSlider.value = 0;
        }
        if (!touchDirectionStand.touchedV)
        {
            standerSlider.value = 0;
        }

        #endregion


        #region Sounds
        // A nonzero input on an idle channel plays the start clip once and arms the loop. A zero
        // input on a running channel resets the pitch to 1, plays mEnd once and marks the channel
        // idle. Because the flag flips each time, neither clip replays on every step.
        if (mainLiftValue != 0 || mainHandValue != 0)
        {
            if (mHydraulicOn)
            {
                PlayAudioHydraulicM();
            }


        }
        else
        {
            mAudio.pitch = 1;
            if (!mHydraulicOn)
            {
                mAudio.clip = mEnd;
                mAudio.Play();
                mAudio.loop = false;
                mHydraulicOn = true;
            }
        }
        if (freeLiftValue != 0)
        {
            if (vHydraulicOn)
            {
                PlayAudioHydraulicV();
            }


        }
        else
        {
            vAudio.pitch = 1;
            if (!vHydraulicOn)
            {
                vAudio.clip = mEnd;
                vAudio.Play();
                vAudio.loop = false;
                vHydraulicOn = true;
            }
        }
        if (standValue != 0 || handValue != 0)
        {
            if (hHydraulicOn)
            {
                PlayAudioHydraulicH();
            }

        }
        else
        {
            hAudio.pitch = 1;
            if (!hHydraulicOn)
            {
                hAudio.clip = mEnd;
                hAudio.Play();
                hAudio.loop = false;
                hHydraulicOn = true;
            }
        }
        #endregion
    }

    /// <summary>
    /// Plays the start clip and schedules CallLoopM, by name, 0.3 s later. Clearing the flag stops
    /// GetInputs from restarting the start clip on the following steps.
    /// </summary>
    void PlayAudioHydraulicM()
    {
        mAudio.clip = mStart;
        mAudio.Play();
        Invoke("CallLoopM", 0.3f);
        mHydraulicOn = false;
    }

    /// <summary>
    /// Switches to the looping clip only if main lift or main hand is still nonzero; otherwise the
    /// source is left as it is.
    /// </summary>
    void CallLoopM()
    {
        if (mainLiftValue != 0 || mainHandValue != 0)
        {
            mAudio.loop = true;
            mAudio.clip = mLoop;
            mAudio.Play();
        }


    }

    void PlayAudioHydraulicV()
    {
        vAudio.clip = mStart;
        vAudio.Play();
        Invoke("CallLoopV", 0.3f);
        vHydraulicOn = false;
    }

    void CallLoopV()
    {
        if (freeLiftValue != 0)
        {
            vAudio.loop = true;
            vAudio.clip = vLoop;
            vAudio.Play();
        }
    }

    void PlayAudioHydraulicH()
    {
        hAudio.clip = mStart;
        hAudio.Play();
        Invoke("CallLoopH", 0.3f);
        hHydraulicOn = false;
    }

    void CallLoopH()
    {
        if (standValue != 0 || handValue != 0)
        {
            hAudio.loop = true;
            hAudio.clip = hLoop;
            hAudio.Play();
        }
    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Input, slider resets and sounds run only while the RCC_CarControllerV3 on this object
    /// reports canControl. Otherwise all of them stay frozen, and a loop clip that is already
    /// playing keeps playing.
    /// </summary>
    private void FixedUpdate()
    {
        if (GetComponent<RCC_CarControllerV3>().canControl )
        {
            GetInputs();

        }
    }
}
