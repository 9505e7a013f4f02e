/*
 * Keeps four flags, each false while a collider with the matching tag (f_Hand, b_Hand, l_Hand or
 * r_Hand) touches this body, and true again after it leaves.
 */
using UnityEngine;

public class CollisonCheck : MonoBehaviour
{
    public bool f_Hand;
    public bool b_Hand;
    public bool l_Hand;
    public bool r_Hand;


	// Use this for initialization
	void Start ()
    {
        // All four flags start true, meaning no contact.
        f_Hand = true;
        b_Hand = true;
        l_Hand = true;
        r_Hand = true;
    }

    /// <summary>
    /// Other tags are ignored. If two colliders share a tag, the first one to exit sets the flag
    /// back to true even while the other still touches.
    /// </summary>
    void OnCollisionEnter(Collision other)
    {
        switch (other.collider.tag)
        {
            case "f_Hand":
                f_Hand = false;
                print("f_Hand");
                break;
            case "b_Hand":
                b_Hand = false;
                print("b_Hand");
                break;
            case "l_Hand":
                l_Hand = false;
                print("l_Hand");
                break;
            case "r_Hand":
                r_Hand = false;
                print("r_Hand");
                break;
        }
    }

    void OnCollisionExit(Collision other)
    {
        switch (other.collider.tag)
        {
            case "f_Hand":
                f_Hand = true;
                break;
            case "b_Hand":
                b_Hand = true;
                break;
            case "l_Hand":
                l_Hand = true;
                break;
            case "r_Hand":
                r_Hand = true;
                break;
        }
    }

    // Update is called once per frame
    void Update ()
    {
		
	}


}
