using UnityEngine;

public class BarryGateController : MonoBehaviour
{
    VehicleManager vehicleManager;
    public GameObject barryGate;
    // Start is called before the first frame update
    void Start()
    {
        vehicleManager = FindObjectOfType<VehicleManager>();
    }

    void OnTriggerStay(Collider other)
    {
        // Anything staying inside makes this a trigger; nothing in this class resets it.
        GetComponent<BoxCollider>().isTrigger = true;
    }
    // Update is called once per frame
    void Update()
    {
        // The trigger flag drives both the Open animation and gateOpened every frame.
        if(GetComponent<BoxCollider>().isTrigger == true){
            barryGate.GetComponent<Animator>().SetBool("Open",true);
            vehicleManager.gateOpened = true;
        }else{
            barryGate.GetComponent<Animator>().SetBool("Open",false);
            vehicleManager.gateOpened = false;
        }
    }
}
