// The host's part, a stand-in for Unity's scenes (which are not written): makes the objects each scene holds,
// named as the scripts look them up, when SceneManager.sceneLoaded is raised. Sounds are silent placeholder clips.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Builds every scene's objects in code on each load; Program later finds Chassis, Car, Crossing
/// and Train by these exact names, so renaming one here breaks those lookups.
/// </summary>
public static class SceneHost {
    /// <summary>
    /// Parents first and then sets the position, so the position given is a world position even for
    /// a child; a null parent leaves the object at the root.
    /// </summary>
    public static GameObject Make(string name, Vector3 position, GameObject parent = null) {
        GameObject gameObject = new GameObject(name);
        gameObject.transform.SetParent(parent?.transform);
        gameObject.transform.position = position;
        return gameObject;
    }

    /// <summary>
    /// Samples are seconds × 1000 at 1000 Hz, so the clip lasts the given seconds: Clip(3) makes
    /// 3000 samples, 3 s long. The cast truncates, so anything finer than a millisecond is cut.
    /// </summary>
    public static AudioClip Clip(float seconds) {
        return AudioClip.Create("placeholder", (int)(seconds * 1000), 1, 1000, false);
    }

    /// <summary>
    /// The box is centred on the object, and size is its full extent on each axis, half on either
    /// side.
    /// </summary>
    public static BoxCollider Box(GameObject gameObject, Vector3 size) {
        BoxCollider box = gameObject.AddComponent<BoxCollider>();
        box.size = size;
        return box;
    }

    public static void OnSceneLoaded(Scene scene, LoadSceneMode mode) {
        // The SceneController is added only when no active object named SceneManager is found, so
        // loads do not stack a second one; the Player with its fade image is made on every load.
        if (!GameObject.Find("SceneManager")) {
            Make("SceneManager", Vector3.zero).AddComponent<SceneController>();
        }
        GameObject player = Make("Player", Vector3.zero);
        player.AddComponent<ViewFader>().fadeImage = player.AddComponent<Image>();

        if (scene.name == "Menu") {
            MenuHands();
            GameObject start = Make("Start", new Vector3(0.3f, 1, 2));
            start.tag = "Button";
            // A ray along +z from the right hand at (0.3, 1, 0) enters this box at its near face,
            // z 1.95.
            Box(start, new Vector3(1, 0.5f, 0.1f));
            start.AddComponent<Button>();
            start.AddComponent<NextLevelListener>();
        } else if (scene.name.StartsWith("Transition") || scene.name == "End") {
            Make("Countdown", Vector3.zero).AddComponent<Text>().gameObject.AddComponent<ChangeSceneOnSuccess>();
        } else if (scene.name.StartsWith("TP") || scene.name.StartsWith("FP")) {
            CarController car = Car(Vector3.zero);
            Crossing(car, Train(new Vector3(30, 0, 0)));
        }
    }

    public static MenuControllManager MenuHands() {
        MenuControllManager menu = Make("MenuControll", Vector3.zero).AddComponent<MenuControllManager>();
        menu.leftHandAvatar = Make("LeftHandAvatar", new Vector3(-0.3f, 1, 0));
        menu.rightHandAvatar = Make("RightHandAvatar", new Vector3(0.3f, 1, 0));
        menu.leftHandAvatar.AddComponent<LineRenderer>();
        menu.rightHandAvatar.AddComponent<LineRenderer>();
        Make("hands:b_l_index_ignore", new Vector3(-0.3f, 1, 0.1f), menu.leftHandAvatar);
        Make("hands:b_r_index_ignore", new Vector3(0.3f, 1, 0.1f), menu.rightHandAvatar);
        return menu;
    }

    // The player's car: a steering front axle, a powered back axle, both braking, a visual wheel for each.
    public static CarController Car(Vector3 position) {
        GameObject car = Make("Car", position);
        car.AddComponent<AudioSource>();
        car.AddComponent<Rigidbody>();
        Box(car, new Vector3(2, 1.5f, 4));
        // Chassis is a child box at the car's position, lower than the body box. It is the
        // collider Program passes with both OnTriggerEnter messages.
        Box(Make("Chassis", position, car), new Vector3(2, 1, 4));

        CarController controller = car.AddComponent<CarController>();
        controller.maxMotorTorque = 400;
        controller.maxSteeringAngle = 30;
        controller.maxBrakeTorque = 1000;
        controller.sfxMotorStart = Clip(3);
        controller.sfxDrive = Clip(2);
        controller.sfxMotorStall = Clip(1);
        controller.axleInfos = new List<CarController.AxleInfo> {
            new CarController.AxleInfo { front = true, steering = true, braking = true },
            new CarController.AxleInfo { back = true, powered = true, braking = true },
        };
        for (int i = 0; i < 4; i++) {
            // i picks the corner and i / 2 the axle: i % 2 gives left (−0.8) or right (0.8), and i
            // < 2 gives front (z 1.3) or back (z −1.3). For example, i = 3 is back right at (0.8,
            // 0, −1.3) on axleInfos[1], the powered axle.
            Vector3 offset = new Vector3(i % 2 == 0 ? -0.8f : 0.8f, 0, i < 2 ? 1.3f : -1.3f);
            WheelCollider wheel = Make("WheelCollider" + i, position + offset, car).AddComponent<WheelCollider>();
            if (i % 2 == 0) controller.axleInfos[i / 2].leftWheel = wheel;
            else controller.axleInfos[i / 2].rightWheel = wheel;
            // Relies on visualWheels already holding at least four slots. Each visual wheel shares
            // its index and position with its collider.
            controller.visualWheels[i] = Make("Wheel" + i, position + offset, car);
        }
        return controller;
    }

    // The train, facing the crossing at the origin, with the TrainBase that the end of the track removes it by.
    public static TrainController Train(Vector3 position) {
        GameObject train = Make("Train", position);
        // A yaw of −90° turns the forward axis from +z to −x, so from x 30 the train faces the
        // crossing at the origin.
        train.transform.rotation = Quaternion.Euler(0, -90, 0);
        train.AddComponent<AudioSource>();
        // Physics here takes a BoxCollider's box from position and size alone, so TrainBase's
        // 20-unit length runs along world z whatever the train's rotation.
        Box(Make("TrainBase", position, train), new Vector3(4, 3, 20));
        TrainController controller = train.AddComponent<TrainController>();
        controller.sfxTrain = Clip(10);
        return controller;
    }

    // The crossing's trigger with its stall sequence and the front and back barriers.
    public static StallEvent Crossing(CarController car, TrainController train) {
        GameObject crossing = Make("Crossing", Vector3.zero);
        // The trigger spans −3..3 in x and z, so the car at the origin starts inside it and the
        // train at x 30 starts far outside.
        Box(crossing, new Vector3(6, 2, 6));
        crossing.AddComponent<AudioSource>().clip = Clip(7);
        BarrierController barriers = crossing.AddComponent<BarrierController>();
        barriers.barrierFrontAnimator = Make("BarrierFront", new Vector3(0, 0, 4), crossing).AddComponent<Animator>();
        barriers.barrierBackAnimator = Make("BarrierBack", new Vector3(0, 0, -4), crossing).AddComponent<Animator>();

        // StallEvent shares the Crossing object with BarrierController, so one SendMessage of
        // OnTriggerEnter to Crossing reaches both scripts, in the order they were added.
        StallEvent stall = crossing.AddComponent<StallEvent>();
        stall.car = car.gameObject;
        stall.trainController = train;
        stall.barrierController = barriers;
        return stall;
    }
}
