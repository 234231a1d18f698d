using UnityEngine;

public class FPControllManager : MonoBehaviour {
    public Interact leftHandInteract;
    public Interact rightHandInteract;

    private CarController carController;

    void Start() {
        carController = GameObject.Find("Car").GetComponent<CarController>();
    }

    /// <summary>
    /// A on the right controller or X on the left recenters the view; B resets the car.
    /// </summary>
    void Update() {
        if (OVRInput.GetDown(OVRInput.Button.One) || OVRInput.GetDown(OVRInput.Button.Three)) { //---Detects confirm button down on right or left controller
            RecenterView();
        }

        if (OVRInput.GetDown(OVRInput.Button.Two)) { //---Resets the car to its start position
            carController.ResetPosition();
        }
    }

    private void RecenterView() {
        UnityEngine.XR.InputTracking.Recenter();
    }
}
