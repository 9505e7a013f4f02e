/*
 * While an Area-tagged collider stays inside, turns this object red, stops the hydraulic main from
 * lowering and stops the trailer releasing its container. Exit reverses all three.
 */
using UnityEngine;

public class MountContainer : MonoBehaviour
{
    public Material mat_Green,mat_Red;
    HydraulicLimit hydraulicMain;
    TrailerCollision trailerCol;
    // Start is called before the first frame update
    void Start()
    {
        // A scene without a HydraulicLimit leaves this null, and the stay and exit handlers then
        // skip it.
        hydraulicMain = FindObjectOfType<HydraulicLimit>();
        trailerCol = FindObjectOfType<TrailerCollision>();

    }

    void OnTriggerStay(Collider container)
    {
        if(container.tag =="Area"){
            if(hydraulicMain){
                hydraulicMain.mainDown = false;
            }
            GetComponent<Renderer>().material = mat_Red;
            trailerCol.releaseContainer = false;

        }
        
    }
    void OnTriggerExit(Collider container)
    {
        if(container.tag =="Area"){
            if(hydraulicMain){
                hydraulicMain.mainDown = true;
            }
            GetComponent<Renderer>().material = mat_Green;
            trailerCol.releaseContainer = true;

        }
        
    }

    
}
