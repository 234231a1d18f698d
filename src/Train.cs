using UnityEngine;

/// <summary>
/// No behaviour of its own; movement and sound live in TrainController.
/// </summary>
public class Train : MonoBehaviour
{
    // Start is called before the first frame update
    private void Start()
    {
        
    }

    // Update is called once per frame
    private void Update()
    {
        
    }
}
