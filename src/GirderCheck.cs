/*
 * Each frame, checks whether the first child's LeftGirder and the second child's RightGirder both
 * report touching. The first time they do, it hides the bridge's second child and plays the
 * bridge's sound. It then reports task status, adds a coin, updates the coin text and checks
 * completion.
 */
using UnityEngine;

public class GirderCheck : MonoBehaviour
{
    LeftGirder lHit;
    RightGirder rHit;
    public GameObject bridge;
    ParkingManager parkingManager;
    MySceneManager sceneManager;
    bool once = true;

    void Start()
    {
        // These lookups rely on child order, with the left girder first and the right second.
        lHit = transform.GetChild(0).GetComponent<LeftGirder>();
        rHit = transform.GetChild(1).GetComponent<RightGirder>();
        parkingManager = FindObjectOfType<ParkingManager>();
        sceneManager = FindObjectOfType<MySceneManager>();
        once = true;
    }

    void CallOnce ()
    {
        bridge.transform.GetChild(1).gameObject.SetActive(false);
        bridge.GetComponent<AudioSource>().Play();
        parkingManager.ShowTaskStatus(parkingManager.collectedCoin);
        parkingManager.collectedCoin++;
        sceneManager.collectedCoinText.text = parkingManager.collectedCoin.ToString();
        parkingManager.CheckDockCompleted();
        // Clearing once stops Update from scoring again while both flags stay true.
        once = false;
    }

    // Update is called once per frame
    void Update()
    {
        if (once)
        {
            if (lHit.leftTouched && rHit.rightTouched)
            {
                    CallOnce();            
            }
        }
    }
}
