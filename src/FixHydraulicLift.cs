/*
 * Detaches the free stand from the main body while this object touches something tagged Dock and
 * reattaches it otherwise.
 */
using UnityEngine;

public class FixHydraulicLift : MonoBehaviour
{
    public Rigidbody mainBody;
    public Rigidbody freeStand,erector;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    void OnCollisionEnter(Collision collision)
    {
        if(collision.transform.tag == "Dock"){
            freeStand.GetComponent<ConfigurableJoint>().connectedBody =  null;
            // This assignment replaces every other constraint, so only the stand's Z position is
            // held.
            freeStand.constraints = RigidbodyConstraints.FreezePositionZ;
        }else{
            // A first contact with any other object also reattaches the joint to the main body and
            // clears all constraints.
            freeStand.constraints = RigidbodyConstraints.None;
            freeStand.GetComponent<ConfigurableJoint>().connectedBody =  mainBody;
        }
    }

    void OnCollisionExit(Collision collision)
    {
        if(collision.transform.tag == "Dock"){
            freeStand.constraints = RigidbodyConstraints.None;
            freeStand.GetComponent<ConfigurableJoint>().connectedBody = mainBody;
            freeStand.collisionDetectionMode = CollisionDetectionMode.Continuous;
            freeStand.collisionDetectionMode = CollisionDetectionMode.Discrete;
        }
    }

    // Update is called once per frame
    void Update()
    {

    }
}
