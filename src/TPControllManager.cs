/*
 * Polls the Oculus controllers each frame. Holding buttons One and Three together recenters the XR
 * view. Presses and releases of the primary hand trigger go to the left Interact, and those of the
 * secondary hand trigger go to the right one. A missing Interact skips only that hand.
 */
using UnityEngine;
using UnityEngine.XR;

public class TPControllManager : MonoBehaviour
{
    public Interact leftHandInteract;
    public Interact rightHandInteract;

    // Start is called before the first frame update
    private void Start()
    {

    }

    // Update is called once per frame
    private void Update()
    {
        // Controller input
        if (OVRInput.Get(OVRInput.Button.One, OVRInput.Controller.Active)
            && OVRInput.Get(OVRInput.Button.Three, OVRInput.Controller.Active))
        {
            RecenterView();
        }

        if (this.leftHandInteract != null)
        {
            // Interact events
            if (OVRInput.GetDown(OVRInput.Button.PrimaryHandTrigger, OVRInput.Controller.Active))
            {
                this.leftHandInteract.OnPickupButtonDown();
            }

            if (OVRInput.GetUp(OVRInput.Button.PrimaryHandTrigger, OVRInput.Controller.Active))
            {
                this.leftHandInteract.OnPickupButtonUp();
            }
        }

        if (this.rightHandInteract != null)
        {
            // Interact events
            if (OVRInput.GetDown(OVRInput.Button.SecondaryHandTrigger, OVRInput.Controller.Active))
            {
                this.rightHandInteract.OnPickupButtonDown();
            }

            if (OVRInput.GetUp(OVRInput.Button.SecondaryHandTrigger, OVRInput.Controller.Active))
            {
                this.rightHandInteract.OnPickupButtonUp();
            }
        }
        
    }

    // Recenter camera
    private void RecenterView()
    {
        InputTracking.Recenter();
    }
}
