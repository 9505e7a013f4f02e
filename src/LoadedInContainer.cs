/*
 * Scores a load placed into a container or trailer. A "SemiTray" counts while the docking object's
 * LoadInContainer reports dock. A "Container" counts while its Docking reports dock. Each CallOnce
 * adds a coin and raises the shared tally. When that tally reaches numCoin minus one, it shows
 * status and lights the trailer's highlight. An extraDock instance instead reports and checks
 * completion.
 */
using UnityEngine;

public class LoadedInContainer : MonoBehaviour
{
    public GameObject docking;
    ParkingManager parkingManager;
    MySceneManager sceneManager;
    AudioSource dockedSound;
    public bool extraDock;
    /// <summary>
    /// Static count shared by all instances, reset by Start for each level.
    /// </summary>
    static int loadedCount;
    bool once = true;


    void Start()
    {
        parkingManager = FindObjectOfType<ParkingManager>();
        sceneManager = FindObjectOfType<MySceneManager>();
        loadedCount = 0;
    }

    private void OnCollisionEnter(Collision pack)
    {
        if (pack.collider.tag == "SemiTray" && docking.GetComponent<LoadInContainer>().dock)
        {
            pack.transform.GetChild(3).gameObject.SetActive(false);
            docking.SetActive(false);
            dockedSound = pack.transform.GetComponent<AudioSource>();

            // Unlike the container path, the tray is not made kinematic. A FixedJoint ties it to
            // the parent TrailerCollision's Rigidbody so it travels with the trailer. The joint is
            // added before the once check, on every matching collision.
            FixedJoint tempTrailerJoint = pack.gameObject.AddComponent<FixedJoint>();
            tempTrailerJoint.connectedBody = GetComponentInParent<TrailerCollision>().GetComponent<Rigidbody>();
            
            if (once)
            {
                CallOnce();
            }
        }

        if (pack.collider.tag == "Container" && docking.GetComponent<Docking>().dock)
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

    void CallOnce()
    {
        once = false;
        loadedCount++;
        dockedSound.Play();
        parkingManager.collectedCoin++;
        sceneManager.collectedCoinText.text = parkingManager.collectedCoin.ToString();
        // For example, with numCoin 4 and collectedCoin starting at 0, the third load leaves both
        // the coin count and the tally at 3, so ShowTaskStatus gets 0.
        if (loadedCount == parkingManager.numCoin - 1)
        {
            parkingManager.ShowTaskStatus(parkingManager.collectedCoin - loadedCount);
            GetComponentInParent<TrailerCollision>().highLightObj.SetActive(true);
        }
        if (extraDock)
        {
            // The fixed 3 is subtracted from the coin count whatever the shared tally is.
            parkingManager.ShowTaskStatus(parkingManager.collectedCoin - 3);
            parkingManager.CheckDockCompleted();
        }
    }
}
