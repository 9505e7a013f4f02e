/*
 * Shows whether this marker is clear to dock. Touching the blocking tag turns it red and sets dock
 * false, and leaving turns it green and sets dock true. The blocking tag is Area when
 * packInsideTheContainer is set and Pack otherwise.
 */
using UnityEngine;

public class Docking : MonoBehaviour
{
    public Material mat_green,mat_red;
    /// <summary>
    /// Keeps its inspector value until the first stay or exit event changes it.
    /// </summary>
    public bool dock;
    public bool packInsideTheContainer;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    void OnTriggerStay(Collider container)
    {
        if(packInsideTheContainer){
            if(container.tag == "Area"){
                GetComponent<Renderer>().material = mat_red;
                dock = false;
            }
        }else {
            if(container.tag == "Pack"){
                GetComponent<Renderer>().material = mat_red;
                dock = false;
            }
        }
    }

    void OnTriggerExit(Collider container)
    {
        if(packInsideTheContainer){
            if(container.tag == "Area"){
                GetComponent<Renderer>().material = mat_green;
                dock = true;
            }
        }else{
            if(container.tag == "Pack"){
                GetComponent<Renderer>().material = mat_green;
                dock = true;
            }
        }
    }
    void Update()
    {
        if(GetComponentInParent<RCC_CarControllerV3>()){
            if(GetComponentInParent<RCC_CarControllerV3>().canControl){
                // The marker is hidden while the parent car can be driven and shown otherwise.
                GetComponent<MeshRenderer>().enabled = false;
            }else{
                GetComponent<MeshRenderer>().enabled = true;
            }
        }
    }

}
