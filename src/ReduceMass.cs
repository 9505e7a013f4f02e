/*
 * While a Vehicle-tagged collider stays in this trigger and its parent is not under control,
 * lowers the mass of that parent body and two of its children. On exit it sets heavier masses
 * again. The mounted flag records whether a vehicle is inside.
 */
using UnityEngine;

public class ReduceMass : MonoBehaviour {

    public bool mounted;

	// Use this for initialization
	void Start () {
		
	}
	
	void OnTriggerStay(Collider other){
		if(other.tag == "Vehicle" && !other.transform.parent.GetComponent<RCC_CarControllerV3>().canControl ){
			other.transform.parent.GetComponent<Rigidbody>().mass = 500;
			// Child indices 2 and 3 must have Rigidbodies, so the parent's child order decides
			// which bodies are changed.
			other.transform.parent.GetChild(2).GetComponent<Rigidbody>().mass = 10;
			other.transform.parent.GetChild(3).GetComponent<Rigidbody>().mass = 10;
        }
        if (other.tag == "Vehicle")
        {
            mounted = true;
        }
    }

    void OnTriggerExit(Collider other){
		if(other.tag == "Vehicle"){
			other.transform.parent.GetComponent<Rigidbody>().mass = 2000;
			other.transform.parent.GetChild(2).GetComponent<Rigidbody>().mass = 50;
			other.transform.parent.GetChild(3).GetComponent<Rigidbody>().mass = 50;
        }
        if (other.tag == "Vehicle")
        {
            mounted = false;
        }
    }

	// Update is called once per frame
	void Update () {
		
	}
}
