/*
 * Makes the wheel follow a grabbing hand and passes the result to the car's steering.
 * GrabSteeringWheel stores the hand and seeds the reference angle. While the wheel is grabbed,
 * each Update measures the hand's angle around the base and adds the change since the last frame
 * to a total clamped to ±180°. That total is sent to the car and shown as the wheel's Z rotation.
 * DropSteeringWheel only stops tracking; ResetSteeringWheel also clears the hand, the total and
 * the transform.
 */
using UnityEngine;

public class SteeringWheelController : MonoBehaviour
{

    public GameObject steeringWheelBase;
    public CarController carController;

    private GameObject hand;

    private bool steeringWheelGrabbed;

    private float minTurnAngle = -180f;
    private float maxTurnAngle = 180f;
    /// <summary>
    /// Hand angle from the previous frame; seeded on grab so the first delta is measured from where
    /// the hand took hold.
    /// </summary>
    private float lastAngle;

    private Vector3 startPosition;
    private Quaternion startRotation;

    private float angleInDeg;
    private float startAngle;

    private void Start()
    {
        startPosition = transform.position;
        startRotation = transform.rotation;
    }

    // Update is called once per frame
    private void Update()
    {
        if (steeringWheelGrabbed)
        {
            float angle = CalculateAngle();
            // DeltaAngle returns lastAngle minus angle, wrapped to ±180, so subtracting it adds
            // the turn: if last is 170 and now is -170, the delta is -20 and angleInDeg rises by
            // 20, not by 340.
            float dAngle = Mathf.DeltaAngle(angle, lastAngle);

            angleInDeg -= dAngle;

            // Clamp Angle
            if (angleInDeg > maxTurnAngle) angleInDeg = maxTurnAngle;
            else if (angleInDeg < minTurnAngle) angleInDeg = minTurnAngle;
            
            // Send angle updates to car
            carController.Steering(angleInDeg / 10f);

            // Set euler angles
            float rotZ = angleInDeg < 0 ? angleInDeg + 360 : angleInDeg;
            transform.eulerAngles = new Vector3(steeringWheelBase.transform.eulerAngles.x, steeringWheelBase.transform.eulerAngles.y, rotZ);
            lastAngle = angle;
        }
    }

    private float CalculateAngle()
    {
        // Taking the hand position in the base's local space makes the Atan2 angle independent of
        // how the car is oriented.
        Vector3 offset = steeringWheelBase.transform.InverseTransformPoint(hand.transform.position);

        return Mathf.Atan2(offset.y, offset.x) * Mathf.Rad2Deg;
    }

    /// <summary>
    /// Must come before tracking starts, since CalculateAngle reads hand.
    /// </summary>
    public void GrabSteeringWheel(GameObject hand)
    {
        this.hand = hand;
        steeringWheelGrabbed = true;
        lastAngle = CalculateAngle();
    }

    public void DropSteeringWheel()
    {
        steeringWheelGrabbed = false;
    }

    public void ResetSteeringWheel()
    {
        Debug.Log("Reset Wheel");
        steeringWheelGrabbed = false;
        hand = null;
        angleInDeg = 0;
        transform.position = startPosition;
        transform.rotation = startRotation;
    }
}
