/*
 * Stalls the car at the crossing and sets up the timed barrier, train and scene-change events that
 * follow. When the object named "Chassis" enters this trigger, coroutines are started that close
 * the barriers after a delay and start the train, and the car is stalled or braked depending on
 * the active scene's name. In "TPI" the car must also leave the trigger, which restarts the car
 * and schedules a switch to "TransitionFPNI". The interruptWinRoutine flag is shared between the
 * trigger callbacks and CarWinGameRoutine.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class StallEvent : MonoBehaviour
{
    public BarrierController barrierController;
    public TrainController trainController;

    public GameObject car;

    private SceneController sceneController;
    private CarController carController;

    /// <summary>
    /// Seconds CarWinGameRoutine waits after the car leaves the trigger in "TPI".
    /// </summary>
    private float winDelayTime = 9f;

    /// <summary>
    /// Both delays are counted from the moment the car enters: barriers change after 3 s, the train
    /// starts after 9 s.
    /// </summary>
    private float barrierDelay = 3f;
    private float trainDelay = 9f;

    /// <summary>
    /// Set on entry and cleared on exit in "TPI"; CarWinGameRoutine reads it only after its delay,
    /// so re-entering within those 9 seconds cancels that scene load.
    /// </summary>
    private bool interruptWinRoutine;

    private void Start()
    {
        // Needs an object named "SceneManager" carrying a SceneController; otherwise Find returns
        // null and this line throws.
        sceneController = GameObject.Find("SceneManager").GetComponent<SceneController>();
        carController = car.GetComponent<CarController>();
    }

    private void OnTriggerEnter(Collider other)
    {
        // The match is by object name, so only a collider on an object named exactly "Chassis"
        // sets this off.
        if (other.gameObject.name == "Chassis")
        {
            string sceneName = SceneManager.GetActiveScene().name;

            // Close train barrier
            StartCoroutine(CloseBarrierRoutine(sceneName));
            
            // Touchpad scene introduction
            if (sceneName == "TPI")
            {
                interruptWinRoutine = true;

                // Only in "TPI" does the car get a Pickupable component at runtime.
                car.AddComponent<Pickupable>();
                carController.StallMotor();
                // This load runs after 20 seconds no matter what interruptWinRoutine says.
                StartCoroutine(TrainWinGameRoutine(20f));
            }
            
            // Touchpad and first person scene
            else if (sceneName == "TPNI" || sceneName == "FPNI")
            {
                StartCoroutine(StartTrainRoutine());
                carController.StallMotor();
            }

            // FPI scene
            else if (sceneName == "FPI")
            {
                StartCoroutine(StartTrainRoutine());
                carController.Brake(0.5f);
                carController.StopMotor();
            }

            // This runs whatever the scene's name, including names not matched above.
            StartCoroutine(StartTrainRoutine());
        }
    }

    private void OnTriggerExit(Collider other)
    {
        string sceneName = SceneManager.GetActiveScene().name;

        if (sceneName == "TPI" && other.gameObject.name == "Chassis")
        {
            interruptWinRoutine = false;
            carController.StopStall();
            StartCoroutine(CarWinGameRoutine(winDelayTime));
        }
    }

    // Starts the train barrier closing routine
    private IEnumerator CloseBarrierRoutine(string sceneName)
    {
        // Wait for a delay
        yield return new WaitForSeconds(barrierDelay);

        // Differentiate close/broke barriers to scenes
        if (sceneName == "FPI")
        {
            // In "FPI" only the front barrier closes and BrokeBarrier is called; every other scene
            // closes both.
            barrierController.CloseBarrier("front");
            barrierController.BrokeBarrier();
        }
        else
        {
            barrierController.CloseBarrier("front");
            barrierController.CloseBarrier("back");
        }
    }

    // Starts train
    private IEnumerator StartTrainRoutine()
    {
        yield return new WaitForSeconds(trainDelay);
        trainController.StartTrain();
    }

    // Game win routine for car ride
    private IEnumerator CarWinGameRoutine(float winDelayTime)
    {
        // The parameter hides the field of the same name; OnTriggerExit passes that field's value.
        yield return new WaitForSeconds(winDelayTime);

        if (!this.interruptWinRoutine)
        {
            sceneController.LoadLevel("TransitionFPNI", 2f);
        }
    }

    // Game win routine for done after train run.
    private IEnumerator TrainWinGameRoutine(float winDelayTime)
    {
        yield return new WaitForSeconds(winDelayTime);
        sceneController.LoadLevel("TransitionFPNI", 2f);
    }
}
