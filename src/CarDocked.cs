/*
 * Scores a car tray docked onto this object. A collider tagged "CarTray" counts only while the
 * linked docking object's Docking component reports dock. It is then frozen, its fourth child is
 * hidden, the docking object is disabled and CallOnce updates the ParkingManager coin count and
 * the scene's coin text. A "PackTray" hit shows notACar briefly instead.
 */
using UnityEngine;

public class CarDocked : MonoBehaviour
{
    public GameObject docking;
    ParkingManager parkingManager;
    MySceneManager sceneManager;
    AudioSource dockedSound;
    public bool loadMore;
    /// <summary>
    /// Static, so every CarDocked shares one tally; Start resets it, so each level counts from zero.
    /// </summary>
    static int countLoading;
    public GameObject notACar;
    bool once = true;

    void Start()
    {
        parkingManager = FindObjectOfType<ParkingManager>();
        sceneManager = FindObjectOfType<MySceneManager>();
        countLoading = 0;
    }


    /// <summary>
    /// The tray's AudioSource is stored before CallOnce, which plays it; the once flag stops later
    /// collisions from scoring again.
    /// </summary>
    private void OnCollisionEnter (Collision pack)
    {
        if(pack.collider.tag == "CarTray" && docking.GetComponent<Docking>().dock)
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
        if (pack.collider.tag == "PackTray")
        {
            notACar.SetActive(true);
            // Invoke finds HideAnimationUI by its name, so renaming that method would stop the
            // hint from hiding.
            Invoke("HideAnimationUI", 1.2f);
        }
    }

    void HideAnimationUI ()
    {
        notACar.SetActive(false); 
    }

    void CallOnce ()
    {
        if (loadMore)
        {
            once = false;
            countLoading++;
            dockedSound.Play();
            parkingManager.collectedCoin++;
            sceneManager.collectedCoinText.text = parkingManager.collectedCoin.ToString();
            // Only the instance whose dock brings the shared tally up to numCoin reports the task
            // status. For example, with numCoin 3 and collectedCoin starting at 0, the third dock
            // leaves both at 3, so ShowTaskStatus gets 0.
            if (countLoading == parkingManager.numCoin)
            {
                parkingManager.ShowTaskStatus(parkingManager.collectedCoin - countLoading);
                parkingManager.CheckDockCompleted();
            }
        }
        else
        {
            once = false;
            dockedSound.Play();
            // The status is shown with the count from before this dock's increment, as in the
            // batch branch.
            parkingManager.ShowTaskStatus(parkingManager.collectedCoin);
            parkingManager.collectedCoin++;
            sceneManager.collectedCoinText.text = parkingManager.collectedCoin.ToString();
            parkingManager.CheckDockCompleted();
        }
    }

}
