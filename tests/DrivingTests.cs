/*
 * Checks CarController and the controls that feed it, on a fresh car the host builds at the
 * origin. The controls are made by hand, linked through carController, and driven by moving or
 * rolling a plain Hand object between frames. Results are read from the axles' wheel colliders,
 * the visual wheels and the car's AudioSource.
 */
using UnityEngine;
using Xunit;

// The car and its controls. The host's car: motor 400, steering 30, brake 1000; start clip 3 s,
// drive 2 s, stall 1 s; front axle steers, back axle is powered.
public class DrivingTests : EngineTest {
    /// <summary>
    /// Set in the constructor, which runs after EngineTest's constructor has reset the engine.
    /// </summary>
    private readonly CarController car;
    private CarController.AxleInfo front => car.axleInfos[0];
    private CarController.AxleInfo back => car.axleInfos[1];
    private AudioSource sound => car.GetComponent<AudioSource>();

    public DrivingTests() {
        car = SceneHost.Car(Vector3.zero);
    }

    private void RunMotor() {
        car.StartMotor();
        Run(0.6f);
    }

    [Fact]
    public void Car_applies_clamped_inputs_to_its_axles_while_the_motor_runs() {
        car.Accelerate(0.5f);
        car.Steering(45);
        car.Brake(2);
        car.StartMotor();
        // At 0.25 s the motor is not yet running, so torque is 0, while steering 45 is already
        // clamped to 30 and brake 2 to the full 1000.
        Run(0.25f);
        Assert.Equal(0, back.leftWheel.motorTorque);
        Assert.Equal(30, front.rightWheel.steerAngle);
        Assert.Equal(0, back.leftWheel.steerAngle);
        Assert.Equal(1000, back.rightWheel.brakeTorque);
        for (int i = 0; i < 4; i++) {
            Assert.Equal(i < 2 ? 30 : 0, car.visualWheels[i].transform.eulerAngles.y, 3);
        }

        // By 0.6 s the motor runs: throttle 0.5 gives 0.5 × 400 = 200 on the back axle and a pitch
        // of 1.5.
        Run(0.35f);
        Assert.True(car.isMotorRunning);
        Assert.Equal(200, back.rightWheel.motorTorque);
        Assert.Equal(1.5f, sound.pitch);
        Assert.True(sound.clip == car.sfxDrive && sound.loop);

        // -3 is clamped to -1, giving -400 torque and a pitch of 2.
        car.Accelerate(-3);
        Run();
        Assert.Equal(-400, back.leftWheel.motorTorque);
        Assert.Equal(2f, sound.pitch);

        car.StopMotor();
        Assert.False(car.isMotorRunning);
        Assert.Equal(0, back.leftWheel.motorTorque);
        Assert.True(sound.clip == car.sfxMotorStall && sound.isPlaying);
    }

    [Fact]
    public void Car_start_is_cut_short_by_StopMotor_and_a_stall_cranks_until_StopStall() {
        car.StartMotor();
        Run(0.2f);
        car.StopMotor();
        // A start stopped after 0.2 s has still not completed a second later.
        Run(1);
        Assert.False(car.isMotorRunning);

        RunMotor();
        car.StallMotor();
        Assert.True(sound.clip == car.sfxMotorStall && sound.isPlaying);
        // After the 1 s stall clip the car cranks, looping the start clip until StopStall silences
        // it.
        Run(1.1f);
        Assert.True(sound.clip == car.sfxMotorStart && sound.loop && sound.isPlaying);
        car.StopStall();
        Assert.False(sound.isPlaying);
    }

    [Fact]
    public void Car_reset_returns_to_the_start_pose_with_no_speed_and_clear_wheels() {
        RunMotor();
        car.Accelerate(1);
        car.Steering(20);
        car.Brake(1);
        Run();
        car.transform.position = new Vector3(5, 0, 5);
        car.transform.rotation = Quaternion.Euler(0, 90, 0);
        car.GetComponent<Rigidbody>().velocity = new Vector3(3, 0, 0);

        car.ResetPosition();
        Assert.Equal(0, car.transform.position.magnitude, 4);
        Assert.Equal(0, car.transform.eulerAngles.y, 3);
        Assert.Equal(0, car.GetComponent<Rigidbody>().velocity.magnitude);
        Assert.Equal(0, back.leftWheel.motorTorque);
        Assert.Equal(0, front.leftWheel.steerAngle);
        Assert.Equal(0, front.rightWheel.brakeTorque);
        Assert.False(car.isMotorRunning || sound.isPlaying);
    }

    [Fact]
    public void Car_ignores_collisions_only_with_objects_tagged_CarCollisionIgnore() {
        Collider ignored = SceneHost.Box(Make("Train"), Vector3.zero);
        ignored.tag = "CarCollisionIgnore";
        Collider wall = SceneHost.Box(Make("Wall"), Vector3.zero);
        car.gameObject.SendMessage("OnCollisionEnter", new Collision(ignored));
        car.gameObject.SendMessage("OnCollisionEnter", new Collision(wall));
        Assert.True(Physics.GetIgnoreCollision(car.GetComponent<Collider>(), ignored));
        Assert.False(Physics.GetIgnoreCollision(car.GetComponent<Collider>(), wall));
    }

    [Fact]
    public void AICar_starts_its_motor_steers_to_each_waypoint_in_turn_and_throttles_by_distance() {
        AICar ai = car.gameObject.AddComponent<AICar>();
        ai.wayPoints = new[] { Make("WayPoint0", -10, 0, 10), Make("WayPoint1", 0, 0, 10) };
        Run(0.6f);
        Assert.True(car.isMotorRunning);
        Assert.Equal(-30, front.leftWheel.steerAngle);
        Assert.Equal(200, back.leftWheel.motorTorque, 3);

        // At (-8, 0, 8) the car is about 2.83 units from WayPoint0 and is expected to head for
        // WayPoint1. That gives steering of +30 and torque of 400 × 8.25 / 20 ≈ 165 for the 8.25
        // units left.
        car.transform.position = new Vector3(-8, 0, 8);
        Run(3 / 60f);
        Assert.Equal(30, front.leftWheel.steerAngle);
        Assert.Equal(400 * new Vector3(8, 0, 2).magnitude / 20, back.leftWheel.motorTorque, 3);
    }

    [Fact]
    public void Key_turns_against_the_hand_roll_within_0_to_90_starting_past_60_and_stopping_under_40() {
        KeyController key = Make("Key").AddComponent<KeyController>();
        key.carController = car;
        GameObject hand = Make("Hand");
        hand.transform.eulerAngles = new Vector3(0, 0, 100);
        Run();
        key.GrabKey(hand);

        // Each pass lowers the roll by 10 and runs one frame; by roll 0 the key stands at 80, past
        // the 60 that starts the motor.
        for (int roll = 90; roll >= 0; roll -= 10) {
            hand.transform.eulerAngles = new Vector3(0, 0, roll);
            Run();
        }
        Assert.Equal(80, key.transform.eulerAngles.z, 3);
        Assert.True(sound.clip == car.sfxMotorStart && sound.isPlaying);
        Run(0.6f);
        Assert.True(car.isMotorRunning);

        // Raising the roll by 50 turns the key back by 50, to 30, which is under the 40 at which
        // the motor stops.
        hand.transform.eulerAngles = new Vector3(0, 0, 50);
        Run();
        Assert.Equal(30, key.transform.eulerAngles.z, 3);
        Assert.False(car.isMotorRunning);
        Assert.True(sound.clip == car.sfxMotorStall);

        // Lowering the roll to 10 turns the key up again, and the start clip plays once more.
        hand.transform.eulerAngles = new Vector3(0, 0, 10);
        Run();
        Assert.True(sound.clip == car.sfxMotorStart);

        key.ResetKey();
        Assert.Equal(0, key.transform.eulerAngles.z, 3);
    }

    [Fact]
    public void Pedal_tilts_with_the_hand_and_accelerates_reverses_or_brakes_by_its_angle() {
        RunMotor();
        // The motor runs first, because torque reaches the wheels only while it runs.
        ClutchController pedal = Make("Clutch").AddComponent<ClutchController>();
        pedal.carController = car;
        GameObject hand = Make("Hand");
        Run();
        pedal.GrabClutch(hand);

        void Move(float z) {
            hand.transform.localPosition += new Vector3(0, 0, z);
            Run(3 / 60f);
        }

        // The asserts fit 250 degrees of pedal per unit of hand travel. +0.08 gives 20 degrees and
        // 200 torque; then -0.16 gives -20 (shown as 340), which brakes with 1000 × 20 / 45
        // instead.
        Move(0.08f);
        Assert.Equal(20, pedal.transform.eulerAngles.x, 3);
        Assert.Equal(200, back.leftWheel.motorTorque);

        Move(-0.16f);
        Assert.Equal(340, pedal.transform.eulerAngles.x, 3);
        Assert.Equal(0, back.leftWheel.motorTorque);
        Assert.Equal(1000 * 20 / 45f, back.leftWheel.brakeTorque, 2);

        // At about -37 degrees the pedal reverses with -200 and stops braking.
        Move(-0.068f);
        Assert.Equal(-200, back.leftWheel.motorTorque);
        Assert.Equal(0, back.leftWheel.brakeTorque);

        // The pedal stops at -40 (shown as 320), and after 0.34 forward it stops at +40.
        Move(-0.02f);
        Assert.Equal(320, pedal.transform.eulerAngles.x, 3);
        Move(0.24f);
        Move(0.1f);
        Assert.Equal(40, pedal.transform.eulerAngles.x, 3);

        pedal.DropClutch();
        car.StopMotor();
        // Once dropped and with the motor off, the pedal settles at about 10 degrees within a
        // second; ResetClutch then puts it at 0.
        Run(1);
        Assert.Equal(10, pedal.transform.eulerAngles.x, 1);
        pedal.ResetClutch();
        Assert.Equal(0, pedal.transform.eulerAngles.x, 3);
    }

    [Fact]
    public void Steering_wheel_follows_the_hand_around_its_base_across_the_seam_and_steers_by_a_tenth() {
        GameObject wheelBase = Make("SteeringWheelBase", 0, 1, 0);
        SteeringWheelController wheel = Make("SteeringWheelRotate", 0, 1, 0).AddComponent<SteeringWheelController>();
        wheel.steeringWheelBase = wheelBase;
        wheel.carController = car;
        GameObject hand = Make("Hand", 1, 1, 0);
        Run();
        wheel.GrabSteeringWheel(hand);

        // Moving the hand from the right of the base to above it turns the wheel 90 degrees, and
        // the steering is a tenth of that, 9.
        hand.transform.position = new Vector3(0, 2, 0);
        Run(2 / 60f);
        Assert.Equal(90, wheel.transform.eulerAngles.z, 3);
        Assert.Equal(9, front.leftWheel.steerAngle, 3);

        // Going from just above to just below the base's left side crosses the point where the
        // angle wraps. The wheel still reads 180 and the steering 18, rather than swinging the
        // other way.
        hand.transform.position = new Vector3(-1, 1.1f, 0);
        Run();
        hand.transform.position = new Vector3(-1, 0.9f, 0);
        Run(2 / 60f);
        Assert.Equal(180, wheel.transform.eulerAngles.z, 3);
        Assert.Equal(18, front.leftWheel.steerAngle, 3);

        wheel.ResetSteeringWheel();
        Assert.Equal(0, wheel.transform.eulerAngles.z, 3);
        // When grabbed again with the hand still at the left, the wheel stays at 0, so turning is
        // measured from where the grab happens.
        wheel.GrabSteeringWheel(hand);
        Run(2 / 60f);
        Assert.Equal(0, wheel.transform.eulerAngles.z, 3);
        Assert.Equal(0, front.leftWheel.steerAngle, 3);
    }
}
