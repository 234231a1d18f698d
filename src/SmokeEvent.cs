/*
 * Plays the assigned smoke particle system when StartSmoke is called.
 */
using UnityEngine;

public class SmokeEvent : MonoBehaviour {
    public ParticleSystem smokeParticle;

    void Start() {
        
    }

    void Update() {
        
    }

    public void StartSmoke() {
        smokeParticle.Play();
    }
}
