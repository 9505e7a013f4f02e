/*
 * Keeps mainDown false while this body touches a collider tagged "Container" and sets it true when
 * that contact ends; it ignores other tags.
 */
using UnityEngine;

public class HydraulicLimit : MonoBehaviour
{
    public bool mainDown;

    void OnCollisionEnter(Collision box)
    {
		if (box.collider.tag == "Container")
        {
            mainDown = false;
        }
    }

    void OnCollisionStay(Collision box)
    {
		if (box.collider.tag == "Container")
        {
            mainDown = false;
        }
    }

    void OnCollisionExit(Collision box)
    {
		if (box.collider.tag == "Container")
        {
            mainDown = true;
        }
    }
}
