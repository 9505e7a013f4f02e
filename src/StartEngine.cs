/*
 * Turns on canControl for the parent vehicle when a Rod-tagged collider leaves this trigger. This
 * happens only after Update has found a TrailerCollision under that vehicle, and docked never
 * resets.
 */
using UnityEngine;

public class StartEngine : MonoBehaviour {

    bool docked;

    // Use this for initialization
    void Start () {
		
	}

    void OnTriggerExit(Collider other)
    {
        if(other.tag == "Rod" && docked)
        {
            transform.GetComponentInParent<RCC_CarControllerV3>().canControl = true;
        }
    }

    // Update is called once per frame
    void Update () {
        if(transform.GetComponentInParent<RCC_CarControllerV3>().GetComponentInChildren<TrailerCollision>())
        {
            docked = true;
        }
	}
}
