/*
 * Checks the Interact hand and the Touch-controller managers. Hands are made with an avatar, and
 * pickups with a small box, a Rigidbody and a 0.05 holding offset. The managers are driven by
 * OVRInput presses that last across frames. Grabbed controls follow the avatar's pose rather than
 * the hand's own, and InputTracking.recenterCalls counts the recentres.
 */
using UnityEngine;
using UnityEngine.XR;
using Xunit;

// The hands and the controllers.
public class HandTests : EngineTest {
    // A hand with its avatar, as the player's rig holds them.
    private static Interact Hand(string name, float x, float y, float z) {
        Interact hand = Make(name, x, y, z).AddComponent<Interact>();
        // The avatar sits at the hand's point; holding a pickup hides it, and letting go shows it
        // again.
        hand.avatarHandObject = SceneHost.Make(name + "Avatar", new Vector3(x, y, z), hand.gameObject);
        return hand;
    }

    private static Pickupable Pickup(string name, float x, float y, float z) {
        GameObject pickup = Make(name, x, y, z);
        SceneHost.Box(pickup, new Vector3(0.1f, 0.1f, 0.1f));
        pickup.AddComponent<Rigidbody>();
        Pickupable pickupable = pickup.AddComponent<Pickupable>();
        pickupable.relativePosition = new Vector3(0, 0, 0.05f);
        return pickupable;
    }

    [Fact]
    public void Hand_holds_a_pickup_at_its_offset_and_lets_it_go_with_the_hand_velocity() {
        Interact hand = Hand("RightHand", 0, 1, 0);
        Pickupable ball = Pickup("Ball", 0, 1, 0.2f);
        Run();
        hand.OnPickupButtonDown();
        Assert.Same(hand.transform, ball.transform.parent);
        Assert.Equal(0.05f, ball.transform.localPosition.z, 4);
        Assert.True(ball.GetComponent<Rigidbody>().isKinematic);
        Assert.False(ball.GetComponent<Collider>().enabled || hand.avatarHandObject.activeInHierarchy);

        Run();
        // The hand moves 0.5 in z during one 1/60 s frame, so the ball is let go at 0.5 × 60 = 30
        // units per second.
        hand.transform.position += new Vector3(0, 0, 0.5f);
        Run();
        hand.OnPickupButtonUp();
        Assert.Null(ball.transform.parent);
        Assert.False(ball.GetComponent<Rigidbody>().isKinematic);
        Assert.Equal(30, ball.GetComponent<Rigidbody>().velocity.z, 2);
        Assert.True(ball.GetComponent<Collider>().enabled && hand.avatarHandObject.activeInHierarchy);
    }

    [Fact]
    public void Picking_up_the_red_fuse_stops_the_train_and_lets_the_fuse_fall() {
        Load("TPI");
        TrainController train = Find<TrainController>("Train");
        train.StartTrain();
        // The train itself is given the Pickupable, a 1-unit box and a Rigidbody without gravity,
        // and the hand is placed at x 30 beside it.
        Pickupable fuse = train.gameObject.AddComponent<Pickupable>();
        SceneHost.Box(fuse.gameObject, new Vector3(1, 1, 1));
        fuse.gameObject.AddComponent<Rigidbody>().useGravity = false;
        Interact hand = Hand("LeftHand", 30, 0, 0.6f);
        Run();
        // Picking it up is expected to stop the running train and switch gravity on, so the train
        // falls once let go.
        hand.OnPickupButtonDown();
        Assert.False(train.trainStarted);
        Assert.True(fuse.GetComponent<Rigidbody>().useGravity);
        Assert.Same(hand.transform, fuse.transform.parent);
    }

    [Fact]
    public void Hand_grabs_the_controls_in_reach_drops_them_and_the_reset_button_puts_all_back() {
        CarController car = SceneHost.Car(Vector3.zero);
        Interact hand = Hand("LeftHand", 0, 1, 0);
        GameObject avatar = hand.avatarHandObject;
        avatar.transform.eulerAngles = new Vector3(0, 0, 100);
        // The key, pedal and wheel each lie 0.1 from the hand, along x, below it and along z.
        KeyController key = Make("Key", 0.1f, 1, 0).AddComponent<KeyController>();
        ClutchController pedal = Make("Clutch", 0, 0.9f, 0).AddComponent<ClutchController>();
        SteeringWheelController wheel = Make("SteeringWheelRotate", 0, 1, 0.1f).AddComponent<SteeringWheelController>();
        wheel.steeringWheelBase = Make("SteeringWheelBase", -1, 1, 0);
        key.carController = pedal.carController = wheel.carController = car;
        hand.steeringWheelController = wheel;
        foreach (GameObject control in new[] { key.gameObject, pedal.gameObject, wheel.gameObject }) {
            SceneHost.Box(control, new Vector3(0.05f, 0.05f, 0.05f));
        }
        Run();

        hand.OnPickupButtonDown();
        // Only the avatar moves: its roll drops from 100 to 90, and it shifts 1 up and 0.04
        // forward. The key turns 10 and the pedal tilts 10 for 0.04 of travel. Seen from its base
        // at (-1, 1, 0), the wheel goes to 45 degrees, with the avatar now at (0, 2, 0.04).
        avatar.transform.eulerAngles = new Vector3(0, 0, 90);
        avatar.transform.localPosition = new Vector3(0, 1, 0.04f);
        Run();
        Assert.Equal(10, key.transform.eulerAngles.z, 3);
        Assert.Equal(10, pedal.transform.eulerAngles.x, 3);
        Assert.Equal(45, wheel.transform.eulerAngles.z, 3);

        hand.OnPickupButtonUp();
        // After letting go, moving the avatar again leaves the key and wheel where they were.
        avatar.transform.eulerAngles = new Vector3(0, 0, 80);
        avatar.transform.localPosition = Vector3.zero;
        Run();
        Assert.Equal(10, key.transform.eulerAngles.z, 3);
        Assert.Equal(45, wheel.transform.eulerAngles.z, 3);

        car.transform.position = new Vector3(3, 0, 0);
        // The reset button is expected to put the car back at x 0 and every control at 0.
        hand.OnResetButtonDown();
        Assert.Equal(0, car.transform.position.x);
        Assert.Equal(0, key.transform.eulerAngles.z, 3);
        Assert.Equal(0, pedal.transform.eulerAngles.x, 3);
        Assert.Equal(0, wheel.transform.eulerAngles.z, 3);
    }

    [Fact]
    public void Touch_controllers_grab_with_the_hand_triggers_and_recentre_on_A_and_X_together() {
        TPControllManager controls = Make("TPControll").AddComponent<TPControllManager>();
        controls.leftHandInteract = Hand("LeftHand", 0, 1, 0);
        Pickupable ball = Pickup("Ball", 0, 1, 0.2f);
        Run();

        // Both hand triggers are pressed, but releasing only the primary one drops the ball, so
        // the primary trigger drives the left hand here.
        OVRInput.Press(OVRInput.Button.PrimaryHandTrigger);
        OVRInput.Press(OVRInput.Button.SecondaryHandTrigger);
        Run();
        Assert.Same(controls.leftHandInteract.transform, ball.transform.parent);
        OVRInput.Release(OVRInput.Button.PrimaryHandTrigger);
        Run();
        Assert.Null(ball.transform.parent);

        // One is not released, so the recentre comes only when Three joins it.
        OVRInput.Press(OVRInput.Button.One);
        Run();
        Assert.Equal(0, InputTracking.recenterCalls);
        OVRInput.Press(OVRInput.Button.Three);
        Run();
        Assert.Equal(1, InputTracking.recenterCalls);
    }

    [Fact]
    public void Drivers_seat_recentres_on_A_or_X_and_puts_the_car_back_on_B() {
        CarController car = SceneHost.Car(Vector3.zero);
        Make("FPControll").AddComponent<FPControllManager>();
        Run();
        // In the driver's seat A and X each recentre on their own: One, then Three, make two
        // calls.
        OVRInput.Press(OVRInput.Button.One);
        Run(2 / 60f);
        OVRInput.Press(OVRInput.Button.Three);
        Run();
        Assert.Equal(2, InputTracking.recenterCalls);

        car.transform.position = new Vector3(0, 0, 12);
        OVRInput.Press(OVRInput.Button.Two);
        Run();
        Assert.Equal(0, car.transform.position.z);
    }
}
