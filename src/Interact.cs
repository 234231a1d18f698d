/*
 * Handles grabbing for one hand. On button down it scans a sphere around the hand, then either
 * picks up the first Pickupable it finds, parenting it to the hand and hiding the avatar hand, or
 * passes the avatar hand to any steering wheel, key and clutch controllers it overlaps. On button
 * up it releases everything, throwing a held object with the velocity of a kinematic dummy body
 * that tracked it. The reset button finds the car, key, clutch and steering wheel by name and
 * resets each one.
 */
using UnityEngine;

public class Interact : MonoBehaviour {
    public float radius = 0.2f;
    public GameObject avatarHandObject;
    public SteeringWheelController steeringWheelController;

    /// <summary>
    /// A kinematic body created in Start and moved onto the held object every frame, so that
    /// DropObject can copy its velocity when the object is let go.
    /// </summary>
    private Rigidbody dummyRigidbody;
    private Pickupable currentObject;
    private SteeringWheelController currentSteeringWheel;
    private KeyController currentKeyController;
    private ClutchController currentClutchController;

    void Start() {
        GameObject dummyGameobject = new GameObject(name + "_Dummy_Rigidbody");
        dummyRigidbody = dummyGameobject.AddComponent<Rigidbody>();
        dummyRigidbody.isKinematic = true;
    }

    void Update() {
        if(currentObject != null) {
            dummyRigidbody.MovePosition(currentObject.transform.position);
            dummyRigidbody.MoveRotation(currentObject.transform.rotation);
        }
    }

    private void TryInteractObject() {
        Collider[] colliders = Physics.OverlapSphere(transform.position, radius);

        // Finding a pickup ends the scan; colliders that are not pickups can grab several controls
        // in one press.
        foreach (Collider overlappedCollider in colliders) {
            Pickupable overlappedPickup = overlappedCollider.GetComponent<Pickupable>();

            if(overlappedPickup != null) {
                if(overlappedCollider.name == "Train") { //---Stops the tain when the red fuse is picked up
                    overlappedCollider.GetComponent<TrainController>().StopTrain();
                    overlappedPickup.GetComponent<Rigidbody>().useGravity = true; //---Turn on gravity on the fuse as the train stops
                }

                // The pickup is parented to this hand, and OnPickup snaps it to its configured
                // local pose.
                overlappedPickup.transform.SetParent(transform);
                avatarHandObject.SetActive(false);
                overlappedPickup.OnPickup();
                // Held objects become kinematic and have all their colliders disabled, so they
                // follow the hand without pushing or triggering anything.
                overlappedPickup.GetComponent<Rigidbody>().isKinematic = true;
                foreach(Collider pickupCollider in overlappedPickup.GetComponents<Collider>()) {
                    pickupCollider.enabled = false; // Disabling is different from 'isTrigger' - as the latter fires trigger events...
                }
                currentObject = overlappedPickup;
                break;
            }

            SteeringWheelController steeringWheelController = overlappedCollider.GetComponent<SteeringWheelController>();
            if(steeringWheelController != null) {
                Debug.Log("Grab Wheel");
                currentSteeringWheel = steeringWheelController;
                // Grabs through the wheel controller set on this component, not the one that was
                // overlapped; the overlapped one only records that a wheel is held.
                this.steeringWheelController.GrabSteeringWheel(avatarHandObject);
            }

            KeyController keyController = overlappedCollider.GetComponent<KeyController>();
            if(keyController != null) {
                currentKeyController = keyController;
                // Each controller receives the avatar hand object and reads its transform every
                // frame to turn the wheel, key or lever.
                keyController.GrabKey(avatarHandObject);
            }

            ClutchController clutchController = overlappedCollider.GetComponent<ClutchController>();
            if(clutchController != null) {
                currentClutchController = clutchController;
                clutchController.GrabClutch(avatarHandObject);
            }
        }
    }

    private void DropObject() {
        if(currentObject != null) {
            currentObject.GetComponentInChildren<Collider>().enabled = true;
            currentObject.transform.SetParent(null);
            currentObject.GetComponent<Collider>().enabled = true;
            Rigidbody objectRigidbody = currentObject.GetComponent<Rigidbody>();
            objectRigidbody.isKinematic = false;
            // Release passes on the hand's motion, so the object is thrown instead of dropping
            // straight down.
            objectRigidbody.velocity = dummyRigidbody.velocity;
            objectRigidbody.angularVelocity = dummyRigidbody.angularVelocity;
            currentObject = null;
            avatarHandObject.SetActive(true);
        }

        if (currentSteeringWheel != null) {
            steeringWheelController.DropSteeringWheel();
            currentSteeringWheel = null;
        }

        if (currentKeyController != null) {
            currentKeyController.DropKey();
            currentKeyController = null;
        }

        if (currentClutchController != null) {
            currentClutchController.DropClutch();
            currentClutchController = null;
        }
    }

    public void OnPickupButtonDown() {
        // A hand holds only one object; while something is held, a new press does not scan.
        if (currentObject == null) {
            TryInteractObject();
        }
    }

    public void OnPickupButtonUp() {
        DropObject();
    }

    public void OnResetButtonDown() {
        CarController carController = GameObject.Find("Car").GetComponent<CarController>();
        if (carController != null) {
            carController.ResetPosition();
        }

        KeyController keyController = GameObject.Find("Key").GetComponent<KeyController>();
        if (keyController != null) {
            keyController.ResetKey();
        }

        ClutchController clutchController = GameObject.Find("Clutch").GetComponent<ClutchController>();
        if (clutchController != null) {
            clutchController.ResetClutch();
        }

        SteeringWheelController steeringWheelController = GameObject.Find("SteeringWheelRotate").GetComponent<SteeringWheelController>();
        if (steeringWheelController != null) {
            steeringWheelController.ResetSteeringWheel();
        }
    }
}
