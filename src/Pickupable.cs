/*
 * Holds the local pose that a picked-up object snaps to under the grabbing hand; clearing
 * useRelativeRotation keeps the object's rotation.
 */
using UnityEngine;

public class Pickupable : MonoBehaviour {
    public Vector3 relativePosition = Vector3.zero;
    public Vector3 relativeRotation = Vector3.zero;
    public bool useRelativeRotation = true;

    public void OnPickup() {
        transform.localPosition = relativePosition;
        if (useRelativeRotation) {
            transform.localRotation = Quaternion.Euler(relativeRotation);
        }
    }
}
