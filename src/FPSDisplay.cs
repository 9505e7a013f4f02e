/*
 * Declares an empty MonoBehaviour that adds no behaviour when attached.
 */
using UnityEngine;

public class FPSDisplay : MonoBehaviour
{
}
