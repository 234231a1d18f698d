// The start: does Unity's part on the stand-ins. Loads the Menu, steps frames of 1/60 s, sends the physics
// messages the crossing and the train would get, and prints what the scripts do until TPI is loaded.
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program {
    public static int Main() {
        SceneManager.sceneLoaded += SceneHost.OnSceneLoaded;
        SceneManager.activeSceneChanged += (oldScene, newScene) => Console.WriteLine($"[{Time.time,5:F1} s] Scene: {newScene.name}");
        SceneManager.LoadScene("Menu");
        Console.WriteLine("The right hand points at Start.");

        string seen = "";
        int levelFrames = 0;
        for (int frame = 0; frame < 60 * 120 && SceneManager.GetActiveScene().name != "TPI"; frame++) {
            EngineLoop.Step(1 / 60f);
            // The level's scripts start in its first frame; physics messages come after that.
            if (SceneManager.GetActiveScene().name != "TPNI" || ++levelFrames < 2) continue;

            Collider chassis = GameObject.Find("Chassis").GetComponent<Collider>();
            CarController car = GameObject.Find("Car").GetComponent<CarController>();
            BarrierController barriers = GameObject.Find("Crossing").GetComponent<BarrierController>();
            TrainController train = GameObject.Find("Train").GetComponent<TrainController>();
            AudioSource carSound = car.GetComponent<AudioSource>();

            if (Report(ref seen, "crossing", true, "The car rolls onto the crossing.")) {
                GameObject.Find("Crossing").SendMessage("OnTriggerEnter", chassis);
            }
            Report(ref seen, "barriers", barriers.barrierFrontAnimator.GetBool("closing") && barriers.barrierBackAnimator.GetBool("closing"), "Barriers closing.");
            Report(ref seen, "stalled", !car.isMotorRunning && carSound.clip == car.sfxMotorStart && carSound.loop, "Motor stalled: the starter cranks.");
            Report(ref seen, "started", train.trainStarted, "Train started, its sound fading in.");
            Report(ref seen, "moving", train.transform.position.x < 30, "Train moving.");
            if (Report(ref seen, "hit", train.transform.position.x < 2, "The train hits the car.")) {
                train.gameObject.SendMessage("OnTriggerEnter", chassis);
            }
        }
        return SceneManager.GetActiveScene().name == "TPI" ? 0 : 1;
    }

    // Prints a step the first time it is seen.
    private static bool Report(ref string seen, string step, bool happened, string line) {
        if (!happened || seen.Contains("|" + step)) return false;
        seen += "|" + step;
        Console.WriteLine($"[{Time.time,5:F1} s] {line}");
        return true;
    }
}
