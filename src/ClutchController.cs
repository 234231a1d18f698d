/*
 * Rotates the grabbed lever about its local x axis as the hand moves along its local z axis, and
 * maps the angle to car input. From 0 to 40 degrees it accelerates, from 320 to 325 it reverses,
 * and above 325 it brakes. Once released with the motor off, the lever eases back to its start
 * rotation.
 */
using UnityEngine;

public class ClutchController : MonoBehaviour {
    public CarController carController;
    private GameObject hand;
    private bool clutchGrabbed;
    private float lastPosition;
    private float maxClutchAngle = 40f;
    private float minClutchAngle = 320f;
    private float clutchRotateSpeed = 250f;

    //---Respawning variables
    private Vector3 startPosition;
    private Quaternion startRotation;

    private void Start() {
        startPosition = transform.position;
        startRotation = transform.rotation;
    }

    void Update() {
        if (clutchGrabbed) {
            float dif = hand.transform.localPosition.z - lastPosition;

            float degrees = transform.eulerAngles.x;
            // Hand movement is scaled by 250 degrees per unit and rounded to two decimals; for
            // example, 0.02 units adds 5 degrees.
            float newDeg = degrees + (float)System.Math.Round(dif * clutchRotateSpeed, 2);

            // Euler x wraps to 0..360, so the allowed arc runs from 320 through 0 to 40. The test
            // uses the previous angle, so one frame can pass a limit before the branches below set
            // the lever back.
            if (degrees <= maxClutchAngle || degrees >= minClutchAngle) {
                transform.eulerAngles = new Vector3(newDeg, transform.eulerAngles.y, transform.eulerAngles.z);

                if(degrees <= maxClutchAngle && carController.isMotorRunning) {
                    carController.Brake(0);
                    // Throttle is linear in the angle: 20 degrees gives 0.5, and 40 gives full
                    // throttle.
                    float accl = degrees / maxClutchAngle;

                    carController.Accelerate(accl);
                } 
                
                if (degrees >= minClutchAngle && carController.isMotorRunning) {
                    if(degrees < minClutchAngle + 5) {
                        Debug.Log("Reeverse");
                        carController.Brake(0);
                        carController.Accelerate(-0.5f);
                    } else {
                        carController.Accelerate(0);
                        // Braking grows as the lever moves further below 360: 350 degrees gives
                        // 10/45, about 0.22, and 325 gives about 0.78.
                        float brake = (degrees - 360) / ((minClutchAngle - 5) - 360);
                        carController.Brake(brake);
                    }                     
                }
            } else if (degrees > maxClutchAngle && degrees < 180) {
                // Past either end of the arc, the lever is set back to the nearest limit.
                transform.eulerAngles = new Vector3(maxClutchAngle, transform.eulerAngles.y, transform.eulerAngles.z);
            } else if (degrees > 180 && degrees < minClutchAngle) {
                transform.eulerAngles = new Vector3(minClutchAngle, transform.eulerAngles.y, transform.eulerAngles.z);
            }


            lastPosition = hand.transform.localPosition.z;
        } else if(!carController.isMotorRunning) {
            carController.Accelerate(0);
            // Returns at 30 degrees per second, while throttle is held at zero as long as the
            // motor is off.
            transform.rotation = Quaternion.RotateTowards(transform.rotation, startRotation, 30f * Time.deltaTime);
        }
    }

    public void GrabClutch(GameObject hand) {
        clutchGrabbed = true;
        this.hand = hand;
        lastPosition = hand.transform.localPosition.z;
    }

    public void DropClutch() {
        clutchGrabbed = false;
    }

    public void ResetClutch() {
        clutchGrabbed = false;
        hand = null;

        transform.position = startPosition;
        transform.rotation = startRotation;
    }
}
