/*
 * Any collider inside this trigger enables the parent's BarryGateController and clears crossed. On
 * exit, the parent BoxCollider becomes solid and the controller is disabled one second later.
 */
using UnityEngine;

public class StopExist : MonoBehaviour {

	public bool crossed;
	
	// Use this for initialization
	void Start () {
		crossed = true;
	}

	void OnTriggerExit(Collider col){
		transform.parent.GetComponent<BoxCollider>().isTrigger = false;
		crossed = true;
		Invoke("Delay",1f);
	}

	void Delay(){
		transform.parent.GetComponent<BarryGateController>().enabled = false;
	}

	void OnTriggerStay(Collider other){
		transform.parent.GetComponent<BarryGateController>().enabled = true;
		crossed = false;
	}
}
