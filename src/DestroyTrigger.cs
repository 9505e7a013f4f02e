/*
 * Removes objects tagged AI that hit or enter this object.
 */
using UnityEngine;

public class DestroyTrigger : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }
    
     void OnCollisionEnter(Collision col)
    {
       if(col.collider.tag == "AI"){
            Destroy(col.gameObject);
       }
    }
    void OnTriggerEnter(Collider col)
    {
        if(col.tag == "AI"){
            
            if(col.transform.parent.gameObject){
                // Destroys the collider's parent rather than the collider's own object, which
                // removes the whole parent hierarchy.
                Destroy(col.transform.parent.gameObject);
            }
        }
    }
}
