using UnityEngine;

/// <summary>
/// Holds no behaviour; fading is done by ViewFader.
/// </summary>
public class Fader : MonoBehaviour {
    // Start is called before the first frame update
    void Start() {
        
    }

    // Update is called once per frame
    void Update() {
        
    }
}
