/*
 * Destroys the parent of any "TrainBase" object entering this trigger.
 */
using UnityEngine;

public class TrainDestroyEvent : MonoBehaviour
{
    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.name == "TrainBase")
        {
            Destroy(other.gameObject.transform.parent.gameObject);
        }
    }
}
