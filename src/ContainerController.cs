/*
 * Moves a door joint and a box joint by changing ConfigurableJoint limits from two touch sliders,
 * with start, loop and end sounds for each slider. Start caches the joints and copies of their
 * limits. GetInputs runs from FixedUpdate only while canControl is set; it edits the copies and
 * writes them back. The box slider drives a second angular joint, a linear joint or both,
 * depending on which of angularObj[1] and motionObj is assigned.
 */
using UnityEngine;
using UnityEngine.UI;

public class ContainerController : MonoBehaviour
{
    /// <summary>
    /// Index 0 is the door hinge and index 1 the optional box hinge. A third entry would overflow
    /// the cached arrays.
    /// </summary>
    public Rigidbody[] angularObj;
    /// <summary>
    /// Optional. When it is unassigned, the box slider moves only the box hinge.
    /// </summary>
    public Rigidbody motionObj;

    ConfigurableJoint motionConfigJoint;
    SoftJointLimit motionSoftJointLimit;

    ConfigurableJoint[] angularConfigJoint = new ConfigurableJoint[2];
    SoftJointLimit[] angularSoftJointLimits = new SoftJointLimit[2];

    /// <summary>
    /// moveLimit caps the linear joint and angularLimit caps the door angle. The box hinge uses a
    /// fixed cap of 110 instead.
    /// </summary>
    public float moveLimit, angularLimit;
    public Slider doorSlider, boxSlider;
    float doorValue, boxValue, rotateValue;
    SpriteTouchPanelH touchDirectionH;
    SpriteTouchPanelV touchDirectionV;

    public float h_mainSpeed = 0.5f;

    public AudioClip mStart, mLoop, mEnd, hLoop;

    //Audio

    bool mHydraulicOn, hHydraulicOn;
    AudioSource mAudio, hAudio;

    // Use this for initialization
    void Start()
    {
        #region Angular part 
        for (int i = 0; i < angularObj.Length; i++)
        {
            angularConfigJoint[i] = angularObj[i].GetComponent<ConfigurableJoint>();
            angularSoftJointLimits[i] = angularConfigJoint[i].lowAngularXLimit;
        }
        #endregion

        #region Linear part
        // When motionObj is unassigned, the joint field stays null and every later linear step is
        // skipped by the same check.
        if (motionObj)
        {
            motionConfigJoint = motionObj.GetComponent<ConfigurableJoint>();
            motionSoftJointLimit = motionConfigJoint.linearLimit;
        }

        #endregion
        touchDirectionV = doorSlider.GetComponent<SpriteTouchPanelV>();
        touchDirectionH = boxSlider.GetComponent<SpriteTouchPanelH>();

        // Needs two AudioSources on this object: the first for the door and the second for the
        // box.
        AudioSource[] audioSources = GetComponents<AudioSource>();
        mAudio = audioSources[0];
        hAudio = audioSources[1];
        mHydraulicOn = true;
        hHydraulicOn = true;
    }

    public void AngularHydraulic(Slider slider)
    {
        doorValue = slider.value;
    }

    public void MotionHydraulic(Slider slider)
    {
        boxValue = slider.value;
    }



    void GetInputs()
    {

        #region Get input from touch down

        #region Angular part
        if (touchDirectionV.touchedV)
        {

            // The door value is added to the angle directly. With a 0.02 s step, a value of 5 adds
            // 0.1 degrees and sets the pitch to 0.65 + 5 × 0.1 = 1.15.
            if (angularSoftJointLimits[0].limit < angularLimit && doorValue > 0)
            {
                angularSoftJointLimits[0].limit += doorValue * Time.deltaTime;
                angularConfigJoint[0].lowAngularXLimit = angularSoftJointLimits[0];
                mAudio.pitch = 0.65f + (doorValue * 0.1f);
            }
            if (angularSoftJointLimits[0].limit > 0 && doorValue < 0)
            {
                angularSoftJointLimits[0].limit += doorValue * Time.deltaTime;
                angularConfigJoint[0].lowAngularXLimit = angularSoftJointLimits[0];
                mAudio.pitch = 0.65f + (doorValue * -0.1f);
            }


        }
        #endregion

        #region Linear part
        if (touchDirectionH.touchedH)
        {
            // The length check lets a one-entry angularObj skip the box hinge.
            if (angularObj.Length > 1)
            {
                if (angularSoftJointLimits[1].limit < 110f && boxValue > 0)
                {
                    angularSoftJointLimits[1].limit += boxValue * Time.deltaTime;
                    angularConfigJoint[1].lowAngularXLimit = angularSoftJointLimits[1];
                    hAudio.pitch = 0.75f + (boxValue * 0.05f);
                }
                if (angularSoftJointLimits[1].limit > 0 && boxValue < 0)
                {
                    angularSoftJointLimits[1].limit += boxValue * Time.deltaTime;
                    angularConfigJoint[1].lowAngularXLimit = angularSoftJointLimits[1];
                    hAudio.pitch = 0.75f + (boxValue * -0.05f);
                }
            }

            if (motionObj)
            {
                // The linear joint runs opposite to the slider sign: positive values shrink the
                // limit toward 0 and negative values grow it toward moveLimit. For example, −0.5
                // over 0.02 s adds 0.01.
                if (motionSoftJointLimit.limit > 0.0f && boxValue > 0)
                {
                    motionSoftJointLimit.limit -= boxValue * Time.deltaTime;
                    motionConfigJoint.linearLimit = motionSoftJointLimit;
                    hAudio.pitch = 0.75f + (boxValue);
                }
                if (motionSoftJointLimit.limit < moveLimit && boxValue < 0)
                {
                    motionSoftJointLimit.limit -= boxValue * Time.deltaTime;
                    motionConfigJoint.linearLimit = motionSoftJointLimit;
                    hAudio.pitch = 0.75f + (boxValue * -1f);
                }

            }

        }

        #endregion

        #endregion

        #region Resetting the Sliders 
        // Each untouched panel has its slider set to 0 on every step.
        if (!touchDirectionV.touchedV)
        {
            doorSlider.value = 0;
        }
        if (!touchDirectionH.touchedH)
        {
            boxSlider.value = 0;
        }

        #endregion


        #region Sounds
        // A nonzero input on an idle channel plays mStart and arms the loop. A zero input on a
        // running channel resets the pitch, plays mEnd once and marks the channel idle.
        if (doorValue != 0)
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

        if (boxValue != 0)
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
    /// Starts the door channel and schedules CallLoopM, by name, 0.3 s later. Clearing the flag
    /// prevents repeated starts.
    /// </summary>
    void PlayAudioHydraulicM()
    {
        mAudio.clip = mStart;
        mAudio.Play();
        Invoke("CallLoopM", 0.3f);
        mHydraulicOn = false;
    }

    /// <summary>
    /// Loops mLoop only if the door is still being driven when the delay ends.
    /// </summary>
    void CallLoopM()
    {
        if (doorValue != 0)
        {
            mAudio.loop = true;
            mAudio.clip = mLoop;
            mAudio.Play();
        }


    }


    void PlayAudioHydraulicH()
    {
        hAudio.clip = mStart;
        hAudio.Play();
        Invoke("CallLoopH", 0.3f);
        hHydraulicOn = false;
    }

    /// <summary>
    /// The box channel loops hLoop under the same condition, based on boxValue.
    /// </summary>
    void CallLoopH()
    {
        if (boxValue != 0)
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
    /// Input handling, slider resets and sounds all wait on canControl from the RCC_CarControllerV3
    /// on this object.
    /// </summary>
    private void FixedUpdate()
    {
        if (GetComponent<RCC_CarControllerV3>().canControl )
        {
            GetInputs();

        }
    }
}
