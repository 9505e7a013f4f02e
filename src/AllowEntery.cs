/*
 * While anything stays inside, enables the parent's BarryGateController and makes the parent box
 * collider a trigger, which opens the gate. On exit the collider turns solid again only if the
 * second child's StopExist reports crossed.
 */
using UnityEngine;

public class AllowEntery : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }
    void OnTriggerStay(Collider col)
    {
       transform.parent.GetComponent<BarryGateController>().enabled = true;
        transform.parent.GetComponent<BoxCollider>().isTrigger= true;
    }
    void OnTriggerExit(Collider col)
    {
        if(transform.parent.GetChild(1).GetComponent<StopExist>().crossed == true){
            transform.parent.GetComponent<BoxCollider>().isTrigger= false;
        }
    }
}
