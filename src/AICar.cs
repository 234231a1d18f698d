/*
 * Drives the car on the same object toward an ordered list of waypoint objects each frame,
 * steering at the current waypoint and setting throttle from the distance to the last one.
 */
using UnityEngine;

public class AICar : MonoBehaviour {
    public GameObject[] wayPoints;
    private CarController currentCar;
    private GameObject currentWayPoint;
    private int wayPointIndex = 0;
    private float stallDistance = 20f;

    private void Start() {
        currentCar = GetComponent<CarController>();
        currentCar.StartMotor();
    }

    void Update() {
        currentWayPoint = wayPoints[wayPointIndex];
        // Moves the waypoint to the car's height so that the distance and angle below are measured
        // in the horizontal plane.
        currentWayPoint.transform.position = new Vector3(currentWayPoint.transform.position.x, transform.position.y, currentWayPoint.transform.position.z);
        Vector3 wayPointVector = currentWayPoint.transform.position - transform.position;
        float wayPointDist = wayPointVector.magnitude;

        Vector3 carForward = transform.forward;
        Vector3 carRight = Vector3.Cross(Vector3.up, carForward);
        float wayPointAngle = Vector3.Angle(wayPointVector, carForward);
        // The sign is positive when the waypoint lies to the car's right, and Steering then clamps
        // the signed angle, so a waypoint 90 degrees to the left becomes -maxSteeringAngle.
        float angleSign = Mathf.Sign(Vector3.Dot(wayPointVector, carRight));
        float steeringAngle = angleSign * wayPointAngle;

        currentCar.Steering(steeringAngle);

        if(wayPointDist < 3 && wayPointIndex < wayPoints.Length - 1) {
            wayPointIndex++;
        }

        //---Drive control
        Vector3 destinationVector = wayPoints[wayPoints.Length - 1].transform.position - transform.position;
        float lastWaypointDist = destinationVector.magnitude;

        // Throttle falls linearly near the end: 20 or more units away gives full throttle after
        // clamping, 10 units gives 0.5, and arrival gives 0.
        float throttle = lastWaypointDist / stallDistance;
        currentCar.Accelerate(throttle);
    }
}
