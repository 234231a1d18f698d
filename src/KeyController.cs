/*
 * Turns the ignition key opposite to the grabbed hand's z rotation, and starts or stops the car
 * motor as the key crosses set angles.
 */
using UnityEngine;

public class KeyController : MonoBehaviour {
    public CarController carController;
    private bool keyGrabbed;
    private GameObject hand;
    private float lastFrameAngle;
    /// <summary>
    /// Latch that allows one start: it is cleared when the key starts the motor, and set again only
    /// when the key turns back below 40 degrees or is reset.
    /// </summary>
    private bool startingMotor = true;
    //---Respawning variables
    private Vector3 startPosition;
    private Quaternion startRotation;

    private void Start() {
        startPosition = transform.position;
        startRotation = transform.rotation;
    }

    private void Update() {
        if (keyGrabbed) {
            float dif = hand.transform.eulerAngles.z - lastFrameAngle;
            // The hand's roll is subtracted, so turning the hand 10 degrees one way turns the key
            // 10 degrees the other way.
            float newAngle = transform.eulerAngles.z + (dif * -1);
            if(newAngle < 90 && newAngle >= 0) { //---Stops the key from rotating too far
                transform.eulerAngles = new Vector3(transform.eulerAngles.x, transform.eulerAngles.y, newAngle);
            }

            if(newAngle > 60 && newAngle < 90 && !carController.isMotorRunning && startingMotor) { //---Starts the car motor when the key is in the start position
                // Between 40 and 60 degrees nothing happens, so small movements near one threshold
                // cannot toggle start and stop.
                startingMotor = false;
                carController.StartMotor();
            } else if(newAngle < 40 && !startingMotor) {
                startingMotor = true;
                carController.StopMotor();
            }

            lastFrameAngle = hand.transform.eulerAngles.z;
        }
    }

    public void GrabKey(GameObject hand) {
        this.hand = hand;
        keyGrabbed = true;
        lastFrameAngle = hand.transform.eulerAngles.z;
    }

    public void DropKey() {
        keyGrabbed = false;
    }

    public void ResetKey() {
        keyGrabbed = false;
        hand = null;
        startingMotor = true;

        transform.position = startPosition;
        transform.rotation = startRotation;
    }
}
