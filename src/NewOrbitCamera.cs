using UnityEngine;

public class NewOrbitCamera : MonoBehaviour {
	
	public Transform target;
    public Vector3 targetOffset;

    // Distance and limits of the camera.  
    public float distance = 5f;
    public float minDistance = 0.6f;
    public float maxDistance = 20f;


    // Controlling speed of the camera
    public float xSpeed = 5f;
    public float ySpeed = 5f;
    public int yMinLimit = -80;
    public int yMaxLimit = 80;
    public float zoomRate = 10f;
    public float panSpeed = 0.3f;
    public float zoomDampening = 5f;
    private float yDeg = 30f;
    

    private float xDeg = 0.0f;
    private float currentDistance;
    private float desiredDistance;
    private Quaternion currentRotation;
    private Quaternion desiredRotation;
    private Quaternion rotation;
    private Vector3 position;

    Vector3 FirstPosition, SecondPosition;
    Vector3 delta;
    private Vector3 lastOffset;
    private Vector3 lastOffsettemp;
    private float x;
    private float y;
    IgnoreUI ignoreUI;

    // Use this for initialization
    void Start()
    {
        Vector3 angles = transform.eulerAngles;
        x = xDeg = angles.y;
        y = yDeg = angles.x;
        currentDistance = desiredDistance = distance;
        ignoreUI = FindObjectOfType<IgnoreUI>();
    }

    /// <summary>
    /// Runs in LateUpdate so the camera moves after other scripts' Update this frame.
    /// </summary>
    void LateUpdate()
    {
        // The camera moves only while the pointer is held on the IgnoreUI object, and an IgnoreUI
        // must exist in the scene.
        if (ignoreUI.notUI == true)
        {
            if (Input.touchCount == 2)
            {
                // Store both touches.
                Touch touchZero = Input.GetTouch(0);
                Touch touchOne = Input.GetTouch(1);

                // Find the position in the previous frame of each touch.
                Vector2 touchZeroPrevPos = touchZero.position - touchZero.deltaPosition;
                Vector2 touchOnePrevPos = touchOne.position - touchOne.deltaPosition;

                // Find the magnitude of the vector (the distance) between the touches in each frame.
                float prevTouchDeltaMag = (touchZeroPrevPos - touchOnePrevPos).magnitude;
                float touchDeltaMag = (touchZero.position - touchOne.position).magnitude;

                // Find the difference in the distances between each frame.
                float deltaMagnitudeDiff = prevTouchDeltaMag - touchDeltaMag;

                // ... change the orbit distance of the camera.

                // Get the zoom all in one fell sweep
                desiredDistance += deltaMagnitudeDiff * Time.deltaTime * zoomRate * 0.0025f * Mathf.Abs(desiredDistance);
            }

            if (Input.touchCount == 1)
            {
                if (Input.GetTouch(0).phase == TouchPhase.Moved)
                {
                    Vector2 Pos = new Vector2(Input.GetTouch(0).deltaPosition.x, Input.GetTouch(0).deltaPosition.y);
                    // For example, a 100 px drag with xSpeed 5 turns the camera 1 degree.
                    xDeg += Pos.x * xSpeed * 0.002f;
                    yDeg -= Pos.y * ySpeed * 0.002f;
                    // Pitch stays within yMinLimit to yMaxLimit, which is -80 to 80 by default.
                    yDeg = ClampAngle(yDeg, yMinLimit, yMaxLimit);
                }

            }

            desiredRotation = Quaternion.Euler(yDeg, xDeg, 0);
            currentRotation = transform.rotation;

            // Eases toward the goal; at 60 fps with dampening 5, about 8% of the gap closes per
            // frame, and a factor above 1 snaps.
            rotation = Quaternion.Lerp(currentRotation, desiredRotation, Time.deltaTime * zoomDampening);
            transform.rotation = rotation;

            // Clamp the distance between the min and max distances
            desiredDistance = Mathf.Clamp(desiredDistance, minDistance, maxDistance);

            // For smoothing of the zoom, lerp   between the Current distance and the Desired Distance. 
            currentDistance = Mathf.Lerp(currentDistance, desiredDistance, Time.deltaTime * zoomDampening);

            // Calculate position based on the new currentDistance. 
            position = target.position - (rotation * Vector3.forward * currentDistance);
            // The camera sits currentDistance back along its forward axis, so it faces the target.
            transform.position = position;

        }
    }

    /// <summary>
    /// Wraps by 360 only once before clamping.
    /// </summary>
    static float ClampAngle(float angle, float min, float max)
    {
        if (angle < -360F)
            angle += 360F;
        if (angle > 360F)
            angle -= 360F;
        return Mathf.Clamp(angle, min, max);
    }
}
