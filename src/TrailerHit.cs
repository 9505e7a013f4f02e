/*
 * Passes Wall- or AI-tagged collisions to the RCC_CarControllerV3 found among the parents.
 */
using UnityEngine;

public class TrailerHit : MonoBehaviour {

    void OnCollisionEnter(Collision collision)
    {
        if (collision.gameObject.tag == "Wall" || collision.gameObject.tag == "AI")
        {
            GetComponentInParent<RCC_CarControllerV3>().OnCollisionEnter(collision);
        }


    }

}
