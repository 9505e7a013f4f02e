/*
 * rightTouched is true while a Container-tagged collider is inside this trigger.
 */
using UnityEngine;

public class RightGirder : MonoBehaviour {

	[HideInInspector]
	public bool rightTouched;

	void OnTriggerEnter(Collider collider){
		if(collider.tag == "Container"){
			rightTouched = true;
		}
	}

	void OnTriggerExit(Collider collider){
		if(collider.tag == "Container"){
			rightTouched = false;
		}
	}
}
