/*
 * Mirrors CarDocked with the tags swapped. A "PackTray" hitting this object while the linked
 * Docking reports dock is frozen and its fourth child hidden. The docking object is then disabled
 * and CallOnce scores it once. A "CarTray" hit shows notAPack for 1.2 seconds instead. With
 * moreToLoadPack, the PackDocked instances share loadedCount, and only the dock that brings it to
 * numCoin reports status and checks completion.
 */
using UnityEngine;

public class PackDocked : MonoBehaviour
{
    public GameObject docking;
    ParkingManager parkingManager;
    MySceneManager sceneManager;
    AudioSource dockedSound;
    public bool moreToLoadPack;
    /// <summary>
    /// Static: one tally shared by every PackDocked, reset by Start for each level.
    /// </summary>
    static int loadedCount;
    public GameObject notAPack;
    bool once = true;


    void Start()
    {
        parkingManager = FindObjectOfType<ParkingManager>();
        sceneManager = FindObjectOfType<MySceneManager>();
        loadedCount = 0;
    }

    private void OnCollisionEnter(Collision pack)
    {
        if (pack.collider.tag == "PackTray" && docking.GetComponent<Docking>().dock)
        {
            pack.transform.GetComponent<Rigidbody>().isKinematic = true;
            pack.transform.GetChild(3).gameObject.SetActive(false);
            docking.SetActive(false);
            // CallOnce plays this AudioSource, so it must be stored before the call.
            dockedSound = pack.transform.GetComponent<AudioSource>();
            if (once)
            {
                CallOnce();
            }
        }
        if (pack.collider.tag == "CarTray")
        {
            notAPack.SetActive(true);
            // HideAnimationUI is invoked by its name string, so renaming it would leave notAPack
            // showing.
            Invoke("HideAnimationUI", 1.2f);
        }
    }

    void HideAnimationUI()
    {
        notAPack.SetActive(false);
    }

    void CallOnce()
    {
        if (moreToLoadPack)
        {
            loadedCount++;
            dockedSound.Play(); 
            parkingManager.collectedCoin++;
            sceneManager.collectedCoinText.text = parkingManager.collectedCoin.ToString();
            // For example, with numCoin 2 and collectedCoin starting at 0, the second pack leaves
            // both at 2, and ShowTaskStatus gets 0.
            if (loadedCount == parkingManager.numCoin)
            {
                parkingManager.ShowTaskStatus(parkingManager.collectedCoin - loadedCount);
                parkingManager.CheckDockCompleted();
            }
            once = false;
        }
        else
        {
            dockedSound.Play();
            // The status is shown before the increment, giving the count from before this pack.
            parkingManager.ShowTaskStatus(parkingManager.collectedCoin);
            parkingManager.collectedCoin++;
            sceneManager.collectedCoinText.text = parkingManager.collectedCoin.ToString();
            parkingManager.CheckDockCompleted();
            once = false;
        }
    }
}
