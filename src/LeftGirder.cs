/*
 * Sets leftTouched while an object tagged Container is inside. Any Container that exits clears it,
 * without counting how many remain.
 */
using UnityEngine;

public class LeftGirder : MonoBehaviour
{
    [HideInInspector]public bool leftTouched;

    void OnTriggerEnter(Collider collider){
        if(collider.tag == "Container"){
            leftTouched = true;
        }
    }
    void OnTriggerExit(Collider collider){
        if(collider.tag == "Container"){
            leftTouched = false;
        }
    }
}
