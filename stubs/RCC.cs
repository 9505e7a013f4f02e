// Stand-in for Realistic Car Controller (RCC_CarControllerV3, RCC_AICarController, RCC_Camera,
// RCC_CameraConfig, RCC_Settings), outside code that can't be had: a small replacement written from
// the game's calls. It does not drive: with no physics, the host moves cars and sets their velocity.
using UnityEngine;

public class RCC_CarControllerV3 : MonoBehaviour
{
    public bool canControl = true;
    public bool engineRunning;
    public float gasInput, brakeInput, handbrakeInput, steerInput;

    /// <summary>In km/h, from the car's rigidbody.</summary>
    public float speed
    {
        get
        {
            Rigidbody body = GetComponent<Rigidbody>();
            return body ? body.velocity.magnitude * 3.6f : 0;
        }
    }

    /// <summary>
    /// A player's car hands each hit on to the level's ParkingManager once it is ready for one,
    /// clearing readyForHit first, so a burst of contacts counts once. Traffic cars' own hits are not
    /// the player's.
    /// </summary>
    public void OnCollisionEnter(Collision collision)
    {
        ParkingManager parkingManager = FindObjectOfType<ParkingManager>();
        if (parkingManager && parkingManager.readyForHit && !GetComponent<RCC_AICarController>())
        {
            parkingManager.readyForHit = false;
            parkingManager.GetCollision(collision);
        }
    }
}

public class RCC_AICarController : MonoBehaviour
{
    public bool carHit;

    void OnCollisionEnter(Collision collision)
    {
        carHit = true;
    }
}

public class RCC_Camera : MonoBehaviour
{
    public Transform playerCar;

    public void SetPlayerCar(GameObject player)
    {
        playerCar = player.transform;
    }
}

public class RCC_CameraConfig : MonoBehaviour
{
    /// <summary>The camera's distance and height for this car are the renderer's; the stand-in has none.</summary>
    public void SetCameraSettings()
    {
    }
}

public class RCC_Settings
{
    public enum ControllerType { Keyboard, Mobile }

    public static RCC_Settings Instance { get; } = new RCC_Settings();
    public ControllerType controllerType;
}
