/*
 * Orbits the camera around target at a set distance, turning deltas into yaw and clamped pitch.
 * Start seeds the angles from the current rotation.
 */
using UnityEngine;

public class StreetViewCamerav2 : MonoBehaviour
{
    public Transform target;
    public float distance = 5.0f;
    public float xSpeed = 60.0f;
    public float ySpeed = 60.0f;
    public float yMinLimit = 10f;
    public float yMaxLimit = 60f;
    private const float touchSensitivity = 0.01f;

    private float x = 0.0f;
    private float y = 0.0f;
    
    bool didMoveLastFrame = false;

    // Use this for initialization
    void Start ()
    {
        var angles = transform.eulerAngles;
        x = angles.y;
        y = angles.x;

        Orbit(Vector2.zero);
    }

    void Update()
    {
    }

    public void Orbit(Vector2 deltaPosition)
    {
        // Example: a delta x of 5 with xSpeed 60 adds 5 × 60 × 0.02 = 6 degrees of yaw. A positive
        // y delta lowers the pitch.
        x += deltaPosition.x * xSpeed * 0.02f;
        y -= deltaPosition.y * ySpeed * 0.02f;
        y = ClampAngle(y, yMinLimit, yMaxLimit);

        Quaternion rotation = Quaternion.Euler(y, x, 0);
        
        Vector3 negDistance = new Vector3(0.0f, 0.0f, -distance);
        // Offsetting by -distance along the rotated forward axis puts the camera behind target,
        // facing it.
        Vector3 position = rotation * negDistance + target.position;
        transform.rotation = rotation;
        transform.position = position;
    }

    /// <summary>
    /// Orbiting with a zero delta keeps the angles and only moves the camera to the new distance.
    /// </summary>
    public void OnValueChange(float newVal)
    {
        distance = newVal;
        Orbit(Vector2.zero);
    }
    
    /// <summary>
    /// Wraps by 360 once, then clamps. For example, 370 becomes 10, and -20 with limits 10..60
    /// becomes 10.
    /// </summary>
    public static float ClampAngle(float angle, float min, float max)
    {
        if (angle < -360F)
            angle += 360F;
        if (angle > 360F)
            angle -= 360F;
        return Mathf.Clamp(angle, min, max);
    }
}
