/*
 * Turns a player car inside this trigger into AI spawn requests on the scene's AIManager, with
 * startNum at this trigger's sibling index and endNum two past it (index 3 gives 3 and 5). Entry
 * sets spawnAI after one second, staying sets it at once while the car is controllable, and exit
 * clears it.
 */
using UnityEngine;

public class AITrigger : MonoBehaviour
{
    AIManager aiManager;
    // Start is called before the first frame update
    void Start()
    {
        aiManager = FindObjectOfType<AIManager>();    
    }
    void OnTriggerEnter(Collider col)
    {
        if(col.tag =="Vehicle" && col.transform.parent.GetComponent<RCC_CarControllerV3>()){
            aiManager.startNum = transform.GetSiblingIndex();
            aiManager.endNum = transform.GetSiblingIndex()+2;
            // Exit cancels this call, so a car that leaves within a second does not set spawnAI
            // from here.
            Invoke("DelayCall",1);
        }
    }
    void DelayCall(){
        aiManager.spawnAI = true;
    }
    void OnTriggerStay(Collider other)
    {
        if(other.tag == "Vehicle" && other.transform.parent.GetComponent<RCC_CarControllerV3>()){
            if(other.transform.parent.GetComponent<RCC_CarControllerV3>().canControl == true){
                aiManager.startNum = transform.GetSiblingIndex();
                aiManager.endNum = transform.GetSiblingIndex()+2;
                aiManager.spawnAI = true;
            }
        }
    }
    void OnTriggerExit(Collider other)
    {
        if(other.tag =="Vehicle" && other.transform.parent.GetComponent<RCC_CarControllerV3>()){
            CancelInvoke("DelayCall");
            aiManager.spawnAI = false;
        }
    }
    void Update()
    {
    }
}
