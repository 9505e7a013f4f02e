using UnityEngine;

public class RigidHit : MonoBehaviour {

	// Use this for initialization
	void Start () {
		
	}
	
	/// <summary>
	/// Wall hits on this body are forwarded to the first car controller found in the scene, not
	/// necessarily the one owning this object.
	/// </summary>
	void OnCollisionEnter(Collision collision){
		if(collision.collider.tag == "Wall"){
			FindObjectOfType<RCC_CarControllerV3>().OnCollisionEnter(collision);
		}
	}

	// Update is called once per frame
	void Update () {
		
	}
}
