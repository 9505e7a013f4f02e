/*
 * Sets HydraulicLimit.mainDown from contact with the rod. A Rod-tagged hit while the rod is going
 * down and docking is off sets it to false.
 */
using UnityEngine;

public class TrailerCollision : MonoBehaviour {

	HydraulicLimit hydraulicMain;
    Docking docking;
    public SpriteTouchPanelV rodMove;

    public bool releaseContainer;

    public static int loadedObjs = 0;
    public GameObject highLightObj;
	// Use this for initialization
	void Start () {
		hydraulicMain = FindObjectOfType<HydraulicLimit>();
        releaseContainer = true;
        docking = FindObjectOfType<Docking>();
    }

	void OnCollisionEnter(Collision collision){
    
		if(collision.collider.tag == "Rod" && rodMove.rodGoingDown && !docking.dock)
        {
            hydraulicMain.mainDown = false;
        }
        

    }

	void OnCollisionExit(Collision collision){
        // This test passes for a Rod collider, or for any collider while the rod is not going
        // down.
        if (collision.collider.tag == "Rod" || !rodMove.rodGoingDown)
        {
            if(hydraulicMain)
            hydraulicMain.mainDown = true;
        }
            
	}
	
}
