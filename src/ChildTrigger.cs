/*
 * Passes staying vehicles on to the parent, or switches the parent collider between solid and
 * trigger for vehicles and rods.
 */
using UnityEngine;

public class ChildTrigger : MonoBehaviour
{
    void OnTriggerStay(Collider col){
        if(col.tag == "Vehicle"){
            // Only a parent without its own collider forwards staying vehicles to the nearest
            // ParkingManager up the hierarchy.
            if(transform.parent.gameObject.GetComponent<Collider>()== null)
                GetComponentInParent<ParkingManager>().GetTrigger(col);
        }
    }
    void OnTriggerEnter(Collider col){
        if(col.tag == "Vehicle" || col.tag == "Rod"){
            if(transform.parent.gameObject.GetComponent<Collider>()!= null)
                transform.parent.gameObject.GetComponent<Collider>().isTrigger = false;
        }
    }
    void OnTriggerExit(Collider col){
        if(col.tag == "Vehicle" || col.tag == "Rod"){
            if(transform.parent.gameObject.GetComponent<Collider>()!= null)
                transform.parent.gameObject.GetComponent<Collider>().isTrigger = true;
        }
    }
}
