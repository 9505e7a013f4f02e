/*
 * Turns red and sets dock false while a Barrel is inside, and green and true once a Barrel leaves.
 * Until then dock keeps its inspector value.
 */
using UnityEngine;

public class LoadInContainer : MonoBehaviour
{
    public Material mat_green,mat_red;
    public bool dock;

    void OnTriggerStay(Collider container){
        if(container.tag == "Barrel"){
            GetComponent<Renderer>().material = mat_red;
            dock = false;
        }
    }

    void OnTriggerExit(Collider container){
        if(container.tag == "Barrel"){
            GetComponent<Renderer>().material = mat_green;
            dock = true;
        }

    }
}
