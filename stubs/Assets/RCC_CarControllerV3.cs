// Stand-in for RCC_CarControllerV3, the vehicle physics package on every car. There is no vehicle
// simulation: the host moves the car, and this keeps the stats it is handed and reads the speed
// from how far the car moved over the last frame.
using UnityEngine;

public class RCC_CarControllerV3 : MonoBehaviour
{
    public float maxEngineTorque;
    public float maxBrakeTorque;
    public float maxEngineRPM;
    public float maxSpeed;

    float speed;
    Vector3 lastPosition;

    void Start()
    {
        lastPosition = transform.position;
    }

    void Update()
    {
        speed = Time.deltaTime > 0f ? Vector3.Distance(transform.position, lastPosition) / Time.deltaTime * 3.6f : 0f;
        lastPosition = transform.position;
    }

    // Career and time attack: maximum engine torque, maximum brake torque, highest engine RPM,
    // maximum speed.
    public void METSet(float value) { maxEngineTorque = value; }
    public void MBTSet(float value) { maxBrakeTorque = value; }
    public void HERSet(float value) { maxEngineRPM = value; }
    public void MSSet(float value) { maxSpeed = value; }

    // Betting race: the same four stats of a rival car.
    public void ETSet(float value) { maxEngineTorque = value; }
    public void BTSet(float value) { maxBrakeTorque = value; }
    public void ERSet(float value) { maxEngineRPM = value; }
    public void SSet(float value) { maxSpeed = value; }

    /// <summary>Speed in km/h over the last frame.</summary>
    public float Speed()
    {
        return speed;
    }

    /// <summary>Engine RPM: the share of the maximum speed reached, of the highest engine RPM.</summary>
    public float Rpm()
    {
        if (maxSpeed <= 0f)
        {
            return 0f;
        }
        return Mathf.Clamp01(speed / maxSpeed) * maxEngineRPM;
    }
}
