/*
 * When "Chassis" enters, waits changeSceneDelay seconds, then loads "End", passing that same delay
 * to LoadLevel. Each entry starts another coroutine.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class WinGameTrigger : MonoBehaviour
{
    public ViewFader viewFader;

    private SceneController sceneController;
    private float changeSceneDelay = 2f;

    private void Start()
    {
        sceneController = GameObject.Find("SceneManager").GetComponent<SceneController>();
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.transform.name == "Chassis")
        {
            StartCoroutine(WinGameRoutine());
        }
    }

    private IEnumerator WinGameRoutine()
    {
        yield return new WaitForSeconds(this.changeSceneDelay);
        sceneController.LoadLevel("End", this.changeSceneDelay);
    }
}
