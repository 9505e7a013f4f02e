/*
 * Hands player control from one vehicle in the parking manager's list to the next, triggered by V
 * or the switch button while the gate flag is false. A nearly stopped car is shut down and its
 * slider entry hidden. The index then advances and wraps, and half a second later the next car
 * receives the camera, the shadow follow target and controls. A moving car only shows a brief stop
 * notice.
 */
using UnityEngine;
using taecg.tools.mobileFastShadow;

public class VehicleManager : MonoBehaviour
{
    MobileFastShadow followTargetObject;
    int carIndex;
    public Transform parentSlider;
    ParkingManager parkManager;
    public bool gateOpened;
    public GameObject stopNotify;

    void Start()
    {
        followTargetObject = FindObjectOfType<MobileFastShadow>();
        parkManager = FindObjectOfType<ParkingManager>();
    }

    public void SwitchVehicleButton()
    {
        //keyboard v
        if (!gateOpened)
        {
            // Switching needs the current car nearly still: below 0.1 speed it is braked fully,
            // taken out of player control and its engine turned off.
            if (parkManager.vehicles[carIndex].GetComponent<RCC_CarControllerV3>().speed < 0.1f)
            {
                parkManager.vehicles[carIndex].GetComponent<RCC_CarControllerV3>().brakeInput = 1;
                parkManager.vehicles[carIndex].GetComponent<RCC_CarControllerV3>().canControl = false;
                parkManager.vehicles[carIndex].GetComponent<RCC_CarControllerV3>().engineRunning = false;
                parkManager.vehicles[carIndex].GetComponent<RCC_CarControllerV3>().gasInput = 0;
                parkManager.engineStop.Play();
                // Slider children are indexed by the same carIndex as the vehicle array, so their
                // order must match.
                parentSlider.GetChild(carIndex).transform.gameObject.SetActive(false);
                SwitchVehicle();
            }
            else
            {
                stopNotify.SetActive(true);
                // Invoke finds the method by name, so renaming HideAnimationUI stops the notice
                // from hiding.
                Invoke("HideAnimationUI", 1.2f);
            }
        }
    }
    void HideAnimationUI()
    {
        stopNotify.SetActive(false);
    }

    void SwitchVehicle()
    {
        carIndex += 1;
        // With three vehicles, index 2 advances to 3, which fails this check, so the else branch
        // wraps to 0.
        if (parkManager.vehicles.Length > carIndex)
        {
            parentSlider.GetChild(carIndex).transform.gameObject.SetActive(true);
            // The next car's controls start half a second later; carIndex already points at it.
            Invoke("StartVehicle", 0.5f);

        }
        else
        {
            carIndex = 0;
            parentSlider.GetChild(carIndex).transform.gameObject.SetActive(true);
            Invoke("StartVehicle", 0.5f);

        }
    }

    void StartVehicle()
    {
        // Control and engine are switched back on only at the end, after the camera and the shadow
        // are retargeted.
        parkManager.vehicles[carIndex].GetComponent<RCC_CarControllerV3>().enabled = true;
        parkManager.cameraObj.GetComponent<RCC_Camera>().SetPlayerCar(parkManager.vehicles[carIndex].gameObject);
        parkManager.cameraObj.GetComponent<RCC_Camera>().playerCar = parkManager.vehicles[carIndex].transform;
        parkManager.vehicles[carIndex].GetComponent<RCC_CameraConfig>().SetCameraSettings();
        Vector3 v;

        // Places the camera 3 units up, offset +3 on x for cars left of x 35 and −2 on x
        // otherwise.
        if (parkManager.vehicles[carIndex].transform.position.x<35)
        {
            v = parkManager.vehicles[carIndex].transform.position + new Vector3(3, 3, 0);
        }
        else
        {
            v = parkManager.vehicles[carIndex].transform.position + new Vector3(-2, 3, 0);
        }

        parkManager.cameraObj.GetComponent<RCC_Camera>().transform.position = v;


        followTargetObject.FollowTarget = parkManager.vehicles[carIndex].transform.gameObject;
        parkManager.vehicles[carIndex].GetComponent<RCC_CarControllerV3>().canControl = true;
        parkManager.vehicles[carIndex].GetComponent<RCC_CarControllerV3>().engineRunning = true;
    }

    void Update()
    {
        // GetKeyDown fires once per press, so holding V switches one car.
        if (Input.GetKeyDown(KeyCode.V))
        {
            SwitchVehicleButton();
        }
    }
}
