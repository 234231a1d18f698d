/*
 * Drives two barrier animators, front and back, chosen by name, setting their closing, opening or
 * broken triggers; closing also plays the attached audio source for seven seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BarrierController : MonoBehaviour {
    public Animator barrierFrontAnimator;
    public Animator barrierBackAnimator;
    private AudioSource audioSource;

    void Start() {
        audioSource = GetComponent<AudioSource>();
    }

    /// <summary>
    /// A name other than "front" or "back" sets no trigger but still starts the sound routine.
    /// </summary>
    public void CloseBarrier(string barrierName) {
        StartCoroutine(BarrierSoundRoutine());

        if(barrierName == "front") {
            barrierFrontAnimator.SetTrigger("closing");
        }

        if (barrierName == "back") {
            barrierBackAnimator.SetTrigger("closing");
        }
    }

    public void OpenBarrier(string barrierName) {
        if (barrierName == "front") {
            barrierFrontAnimator.SetTrigger("opening");
        }

        if (barrierName == "back") {
            barrierBackAnimator.SetTrigger("opening");
        }
    }

    /// <summary>
    /// Only the back barrier has a broken trigger.
    /// </summary>
    public void BrokeBarrier() {
        barrierBackAnimator.SetTrigger("broken");
    }

    private IEnumerator BarrierSoundRoutine() {
        audioSource.Play();
        yield return new WaitForSeconds(7);
        audioSource.Stop();
    }
}
