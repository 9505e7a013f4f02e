/*
 * Scores a container docked onto this object while the linked Docking reports dock. With loadOn,
 * the container is joined to this object's parent Rigidbody through its ConfigurableJoint, moved
 * under the same parent and locked rigid. Without loadOn, it is simply made kinematic. Both paths
 * hide its fourth child, disable the docking object and run CallOnce once. CallOnce plays the
 * container's sound, then reports task status and adds a coin. A moreToLoad container waits for
 * the shared tally to reach 3 before doing so.
 */
using UnityEngine;

public class ContainerDocked : MonoBehaviour
{
    public GameObject docking;
    ParkingManager parkingManager;
    MySceneManager sceneManager;
    AudioSource dockedSound;
    ConfigurableJoint containerJoint;
    public bool loadOn;
    public bool moreToLoad;
    /// <summary>
    /// Static: every moreToLoad container across all ContainerDocked instances adds to one tally,
    /// which Start resets for each level.
    /// </summary>
    static int loadedCount;
    HydraulicLimit hydraulicMain;
    bool once = true;


    void Start()
    {
        parkingManager = FindObjectOfType<ParkingManager>();
        sceneManager = FindObjectOfType<MySceneManager>();
        hydraulicMain = FindObjectOfType<HydraulicLimit>();
        loadedCount = 0;
    }

    private void OnCollisionEnter(Collision pack)
    {
        if (pack.collider.tag == "Container" && docking.GetComponent<Docking>().dock)
        {
            if(loadOn)
            {
                containerJoint = pack.transform.GetComponent<ConfigurableJoint>();
                // The joint is attached to the nearest Rigidbody up this object's hierarchy, so
                // the container follows whatever carries this dock point.
                containerJoint.connectedBody = transform.GetComponentInParent<Rigidbody>();
                pack.transform.GetComponentInParent<Rigidbody>().mass = 100;
                // Reparenting under this object's parent keeps the container's transform moving
                // with the carrier as well.
                pack.transform.parent = transform.parent;
                // This must run after containerJoint is assigned above, since LimitJoints works on
                // that field.
                LimitJoints();
                pack.transform.GetChild(3).gameObject.SetActive(false);
                docking.SetActive(false);
                dockedSound = pack.transform.GetComponent<AudioSource>();
                if (once)
                {
                    CallOnce();
                }
            }
            // loadOn cannot change between the two tests, so exactly one branch runs per
            // collision.
            if (!loadOn)
            {
                pack.transform.GetComponent<Rigidbody>().isKinematic = true;
                pack.transform.GetChild(3).gameObject.SetActive(false);
                docking.SetActive(false);
                dockedSound = pack.transform.GetComponent<AudioSource>();
                if (once)
                {
                    CallOnce();
                }
            }
        }
    }

    /// <summary>
    /// This repeats the OnCollisionEnter handling on every physics step of contact. A container
    /// already touching when dock turns true is therefore still docked. The once flag keeps scoring
    /// to one, but the joint, parenting and kinematic steps are reapplied each step.
    /// </summary>
    private void OnCollisionStay(Collision pack)
    {
        if (pack.collider.tag == "Container" && docking.GetComponent<Docking>().dock)
        {
            if (loadOn)
            {
                containerJoint = pack.transform.GetComponent<ConfigurableJoint>();
                containerJoint.connectedBody = transform.GetComponentInParent<Rigidbody>();
                pack.transform.GetComponentInParent<Rigidbody>().mass = 100;
                pack.transform.parent = transform.parent;
                LimitJoints();
                pack.transform.GetChild(3).gameObject.SetActive(false);
                docking.SetActive(false);
                dockedSound = pack.transform.GetComponent<AudioSource>();
                if (once)
                {
                    CallOnce();
                }
            }
            if (!loadOn)
            {
                pack.transform.GetComponent<Rigidbody>().isKinematic = true;
                pack.transform.GetChild(3).gameObject.SetActive(false);
                docking.SetActive(false);
                dockedSound = pack.transform.GetComponent<AudioSource>();
                if (once)
                {
                    CallOnce();
                }
            }
        }
    }

    /// <summary>
    /// Locking all three linear and all three angular axes makes the joint hold the container
    /// rigidly to its connected body.
    /// </summary>
    void LimitJoints ()
    {
        containerJoint.xMotion = ConfigurableJointMotion.Locked;
        containerJoint.yMotion = ConfigurableJointMotion.Locked;
        containerJoint.zMotion = ConfigurableJointMotion.Locked;
        containerJoint.angularXMotion = ConfigurableJointMotion.Locked;
        containerJoint.angularYMotion = ConfigurableJointMotion.Locked;
        containerJoint.angularZMotion = ConfigurableJointMotion.Locked;
    }

    void CallOnce ()
    {
        // The flag is cleared first, so a later collision cannot score again for this instance.
        once = false;
        if (moreToLoad)
        {
            loadedCount++;
            dockedSound.Play();
            // The comparison is exact. Only the third moreToLoad dock in a level scores, and a
            // fourth does not. For example, with two docks the tally stays at 2 and no coin is
            // added.
            if (loadedCount == 3)
            {
                parkingManager.ShowTaskStatus(parkingManager.collectedCoin);
                parkingManager.collectedCoin += 1;
                sceneManager.collectedCoinText.text = parkingManager.collectedCoin.ToString();
                parkingManager.CheckDockCompleted();
            }
        }
        else
        {
            dockedSound.Play();
            // The status is given the coin count from before the increment.
            parkingManager.ShowTaskStatus(parkingManager.collectedCoin);
            parkingManager.collectedCoin += 1;
            sceneManager.collectedCoinText.text = parkingManager.collectedCoin.ToString();
            parkingManager.CheckDockCompleted();
        }
    }
}
