/*
 * Runs the train after StartTrain: the sound fades in over maxVolumeTime seconds, then the train
 * moves forward at trainSpeed. When "Chassis" touches it, the next scene is picked from the active
 * scene's name.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class TrainController : MonoBehaviour
{
    public bool trainStarted;
    public AudioClip sfxTrain;

    public float trainSpeed = 10f;

    private AudioSource audioSource;
    /// <summary>
    /// For example, at 60 fps each frame adds about 0.0042 volume, so it reaches 1 after 4 seconds.
    /// </summary>
    private float maxVolumeTime = 4f;
    private float currentVolumeTime = 0f;
    private SceneController sceneController;

    private void Start()
    {
        audioSource = GetComponent<AudioSource>();
        audioSource.clip = sfxTrain;
        audioSource.volume = 0;

        sceneController = GameObject.Find("SceneManager").GetComponent<SceneController>();
    }

    private void Update()
    {
        if (trainStarted)
        {
            if (currentVolumeTime < maxVolumeTime)
            {
                currentVolumeTime += Time.deltaTime;
                audioSource.volume += Time.deltaTime / maxVolumeTime;
            }
            else
            {
                // Movement starts only after the fade-in ends, and Translate moves along the
                // train's own forward axis.
                transform.Translate(Vector3.forward * trainSpeed * Time.deltaTime);
            }
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.name == "Chassis")
        {
            if (SceneManager.GetActiveScene().name == "TPNI")
            {
                sceneController.LoadLevel("TransitionTPI", 0.5f);
            }
            else if (SceneManager.GetActiveScene().name == "FPNI")
            {
                sceneController.LoadLevel("TransitionFPI", 0.5f);
            }
            else
            {
                // Any other scene, including "TPI" and "FPI", ends in "GameOver".
                sceneController.LoadLevel("GameOver", 0.5f);
            }
        }
    }

    // Activates train
    public void StartTrain()
    {
        audioSource.Play();
        trainStarted = true;
    }

    // Deactivates train
    public void StopTrain()
    {
        // Stops fade and movement but leaves the audio playing.
        trainStarted = false;
    }
}
