/*
 * Turns each hand avatar into a laser pointer for world-space UI. While the index finger is off
 * the trigger, a line is drawn from the fingertip bone along the hand's forward axis, and a hit on
 * a Button-tagged object sends pointer events to it. A button clicks after being pointed at for
 * more than two seconds, or when that hand's face button is pressed. Fingertip bones are searched
 * for by name each frame until they are found.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class MenuControllManager : MonoBehaviour {
    public GameObject leftHandAvatar;
    public GameObject rightHandAvatar;
    /// <summary>
    /// Found by name in Update; until it is found, that hand shows no pointer and sends no events.
    /// </summary>
    private Transform rightIndexFingerTip;
    private Transform leftIndexFingerTip;
    private float activateTimeLeft;
    private float activateTimeRight;
    private LineRenderer leftLineRenderer;
    private LineRenderer rightLineRenderer;

    public Vector3 fingerOffset = Vector3.zero;
    public float maxRayLength = 100f;
    private float timeToActivateButton = 2f;


    private void Start() {
        leftLineRenderer = leftHandAvatar.GetComponent<LineRenderer>();
        rightLineRenderer = rightHandAvatar.GetComponent<LineRenderer>();
    }

    void Update() {
        // One event data object per frame is shared by both hands' enter, exit and click events.
        PointerEventData pointer = new PointerEventData(EventSystem.current);

        //---Left hand
        if (!leftIndexFingerTip) {
            // Inactive children are searched too, and if several names match, the last one is
            // kept.
            Transform[] transforms = leftHandAvatar.GetComponentsInChildren<Transform>(true);
            foreach (Transform t in transforms) {
                if (t.name == "hands:b_l_index_ignore") {
                    leftIndexFingerTip = t;
                }
            }     
        } else {
            // The ray starts at the fingertip but points along the whole hand's forward axis.
            Ray ray = new Ray(leftIndexFingerTip.position, leftHandAvatar.transform.forward);

            if (!OVRInput.Get(OVRInput.Touch.PrimaryIndexTrigger)) { //---Shows the pointer while the index finger is off the trigger
                leftLineRenderer.enabled = true;

                leftLineRenderer.SetPosition(0, ray.origin);

                if (Physics.Raycast(ray, out RaycastHit hit, maxRayLength)) {
                    leftLineRenderer.SetPosition(1, hit.point);

                    if (hit.transform.tag == "Button") { //---Button detection for OnClick items..
                        activateTimeLeft += Time.deltaTime;
                        // Pointing at a button longer than 2 seconds clicks it once; the timer counts
                        // again only after the ray has hit nothing.
                        if (activateTimeLeft > timeToActivateButton) {
                            ExecuteEvents.Execute(hit.transform.gameObject, pointer, ExecuteEvents.pointerClickHandler);
                            // Negative infinity blocks further dwell clicks, because adding frame
                            // times never brings the timer back above two seconds.
                            activateTimeLeft = float.NegativeInfinity;
                        }

                        ExecuteEvents.Execute(hit.transform.gameObject, pointer, ExecuteEvents.pointerEnterHandler);

                        if (OVRInput.GetDown(OVRInput.Button.Three)) { //---Clicks the pointed button on button press
                            ExecuteEvents.Execute(hit.transform.gameObject, pointer, ExecuteEvents.pointerClickHandler);
                        }
                    }
                    // Exit follows every hit, so a pointed button receives enter and then exit in
                    // the same frame.
                    ExecuteEvents.Execute(hit.transform.gameObject, pointer, ExecuteEvents.pointerExitHandler);
                } else {
                    // A miss draws the line at full length and resets the dwell timer, which
                    // allows a dwell click again.
                    leftLineRenderer.SetPosition(1, ray.origin + ray.direction * maxRayLength);
                    activateTimeLeft = 0;
                }
            } else {
                // Touching the trigger hides the line and leaves the dwell time as it was.
                leftLineRenderer.enabled = false;
            }
        }

        //---Right hand
        if (!rightIndexFingerTip) {
            // Same pattern for the right hand, with its own bone name, trigger touch, dwell timer
            // and button One.
            Transform[] transforms = rightHandAvatar.GetComponentsInChildren<Transform>(true);
            foreach (Transform t in transforms) {
                if (t.name == "hands:b_r_index_ignore") {
                    rightIndexFingerTip = t;
                }
            }
        } else {
            Ray ray = new Ray(rightIndexFingerTip.position, rightHandAvatar.transform.forward);

            if (!OVRInput.Get(OVRInput.Touch.SecondaryIndexTrigger)) { //---Shows the pointer while the index finger is off the trigger
                rightLineRenderer.enabled = true;

                rightLineRenderer.SetPosition(0, ray.origin);

                if (Physics.Raycast(ray, out RaycastHit hit, maxRayLength)) {
                    rightLineRenderer.SetPosition(1, hit.point);

                    if (hit.transform.tag == "Button") { //---Button detection for OnClick items..
                        activateTimeRight += Time.deltaTime;
                        if (activateTimeRight > timeToActivateButton) {
                            ExecuteEvents.Execute(hit.transform.gameObject, pointer, ExecuteEvents.pointerClickHandler);
                            // As on the left, negative infinity allows only one dwell click per
                            // hover until the ray misses.
                            activateTimeRight = float.NegativeInfinity;
                        }

                        ExecuteEvents.Execute(hit.transform.gameObject, pointer, ExecuteEvents.pointerEnterHandler);

                        if (OVRInput.GetDown(OVRInput.Button.One)) { //---Clicks the pointed button on button press
                            ExecuteEvents.Execute(hit.transform.gameObject, pointer, ExecuteEvents.pointerClickHandler);
                        }
                        
                    }
                    ExecuteEvents.Execute(hit.transform.gameObject, pointer, ExecuteEvents.pointerExitHandler);
                } else {
                    rightLineRenderer.SetPosition(1, ray.origin + ray.direction * maxRayLength);
                    // Resetting here allows the right hand to dwell-click again.
                    activateTimeRight = 0;
                }
            } else {
                rightLineRenderer.enabled = false;
            }
        }
    }
}
