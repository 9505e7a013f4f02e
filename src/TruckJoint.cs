/*
 * Picks up objects tagged "Home" that carry a ConfigurableJoint while the vehicle is controllable.
 * On each contact it sets their mass to 100, limits all joint motions and connects the joint to
 * this rigidbody. Leaving contact starts a three-second Wait. If no new contact sets inLoad in
 * that time, the object's mass returns to 5, its joint is disconnected and the joint is freed.
 * Losing control frees the held joint at once.
 */
using UnityEngine;
using System.Collections;

public class TruckJoint : MonoBehaviour {

	//RCC v3
	private ConfigurableJoint refCollideObjJoint;
	private ConfigurableJoint refExitCollideObjJoint;
	private Collision refCollideObj;
	private bool inLoad;


	private void OnCollisionStay(Collision collideObj){

		// This runs every physics step of contact, so touching again during the 3 s wait sets
		// inLoad and cancels the release.
		if(collideObj.gameObject.tag == "Home" && gameObject.GetComponent<RCC_CarControllerV3>().canControl == true){
			if(collideObj.gameObject.GetComponent<ConfigurableJoint>() != null){
				collideObj.rigidbody.mass = 100; //RCC IHA PALET PROPERTY
				refCollideObjJoint = collideObj.gameObject.GetComponent<ConfigurableJoint>();
				inLoad = true;
				LimitJoints();
				refCollideObjJoint.connectedBody = transform.GetComponent<Rigidbody>();
			}
		}

		// When control is lost, any held load is freed and a touching load made light again.
		if(gameObject.GetComponent<RCC_CarControllerV3>().canControl == false){
			FreeJoints();
			if(collideObj.gameObject.tag == "Home")
				collideObj.rigidbody.mass = 5; //RCC IHA PALET PROPERTY
		}
	}

	void LimitJoints(){
		refCollideObjJoint.xMotion = ConfigurableJointMotion.Limited;
		refCollideObjJoint.yMotion = ConfigurableJointMotion.Limited;
		refCollideObjJoint.zMotion = ConfigurableJointMotion.Limited;
		refCollideObjJoint.angularXMotion = ConfigurableJointMotion.Limited;
		refCollideObjJoint.angularYMotion = ConfigurableJointMotion.Limited;
		refCollideObjJoint.angularZMotion = ConfigurableJointMotion.Limited;
		
	}
	
	void FreeJoints(){
		if (refCollideObjJoint) {
			refCollideObjJoint.xMotion = ConfigurableJointMotion.Free;
			refCollideObjJoint.yMotion = ConfigurableJointMotion.Free;
			refCollideObjJoint.zMotion = ConfigurableJointMotion.Free;
			refCollideObjJoint.angularXMotion = ConfigurableJointMotion.Free;
			refCollideObjJoint.angularYMotion = ConfigurableJointMotion.Free;
			refCollideObjJoint.angularZMotion = ConfigurableJointMotion.Free;
		}
	}

	private void OnCollisionExit(Collision collideObj){

		if(collideObj.gameObject.tag == "Home" && gameObject.GetComponent<RCC_CarControllerV3>().canControl == true){
			// Only the most recent exit is kept, so a later exit replaces the object that a
			// pending Wait acts on.
			refCollideObj = collideObj;
			inLoad = false;
			StartCoroutine(Wait());
			print ("Exits");
		}
	}

	IEnumerator Wait(){
		yield return new WaitForSeconds (3);
		if(inLoad == false){
			refCollideObj.rigidbody.mass = 5; //RCC IHA PALET PROPERTY
			if(refCollideObj.gameObject.GetComponent<ConfigurableJoint>() != null){
				refCollideObj.gameObject.GetComponent<ConfigurableJoint>().connectedBody = null;
			}

			// FreeJoints acts on the last joint grabbed, which can differ from refCollideObj's
			// joint.
			FreeJoints();
		}

	}



}
