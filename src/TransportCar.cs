using UnityEngine;

/// <summary>
/// Has no members; its presence marks the vehicle's kind.
/// </summary>
public class TransportCar : MonoBehaviour
{
}
