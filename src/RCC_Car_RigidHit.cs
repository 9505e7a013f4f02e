/*
 * Retags any Wall or AI object it hits as Wall and hands the collision to the first car controller
 * in the scene.
 */
using UnityEngine;

public class RCC_Car_RigidHit : MonoBehaviour
{
    void OnCollisionEnter(Collision collision) {
        if(collision.gameObject.tag == "Wall" || collision.gameObject.tag == "AI"){
            collision.gameObject.tag = "Wall";
            FindObjectOfType<RCC_CarControllerV3>().OnCollisionEnter(collision);
        }
    }
}
