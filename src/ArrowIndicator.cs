/*
 * Hides this object's mesh while a non-Wall collider stays in its trigger, and shows it again when
 * one leaves.
 */
using UnityEngine;

public class ArrowIndicator : MonoBehaviour
{
    void OnTriggerStay(Collider col)
    {
        if (col.tag != "Wall")
        {
            transform.GetComponent<MeshRenderer>().enabled = false;
        }
    }

    void OnTriggerExit(Collider col)
    {
        if (col.tag!="Wall")
        {
            transform.GetComponent<MeshRenderer>().enabled = true;
        }

    }
}
