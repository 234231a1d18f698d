/*
 * Exercises the level crossing inside whole level scenes. Each test loads a level, sends trigger
 * messages carrying the Chassis or TrainBase collider, steps frames, and then checks the barriers,
 * car, train and active scene. Most expected moments are bracketed by checks 0.1 s before and 0.1
 * s after them. The lookup properties search by name on each use, so after a second Load they
 * return the new scene's objects.
 */
using UnityEngine;
using Xunit;

// The crossing, in level scenes loaded through SceneManager (the host builds the car at the
// crossing and the train 30 units off; the stall clip lasts 1 s).
public class CrossingTests : EngineTest {
    private static Collider Chassis => Find<Collider>("Chassis");
    private static CarController Car => Find<CarController>("Car");
    private static TrainController Train => Find<TrainController>("Train");
    private static BarrierController Barriers => Find<BarrierController>("Crossing");

    /// <summary>
    /// Imitates a physics callback: the named message goes to the Crossing object with the car's
    /// Chassis collider as its argument.
    /// </summary>
    private static void Crossing(string message) => GameObject.Find("Crossing").SendMessage(message, Chassis);

    [Fact]
    public void Stall_in_TPNI_closes_both_barriers_at_3s_stalls_the_motor_and_starts_the_train_at_9s() {
        Load("TPNI");
        Crossing("OnTriggerEnter");
        // At 2.9 s (174 frames) the barriers are still open and the car still plays its looping
        // start clip.
        Run(2.9f);
        Assert.False(Barriers.barrierFrontAnimator.GetBool("closing"));
        AudioSource carSound = Car.GetComponent<AudioSource>();
        Assert.True(carSound.clip == Car.sfxMotorStart && carSound.loop);
        Run(0.2f);
        Assert.True(Barriers.barrierFrontAnimator.GetBool("closing") && Barriers.barrierBackAnimator.GetBool("closing"));
        // 3.1 + 5.8 = 8.9 s, then 9.1 s, brackets the train start at 9 s.
        Run(5.8f);
        Assert.False(Train.trainStarted);
        Run(0.2f);
        Assert.True(Train.trainStarted);
    }

    [Fact]
    public void Stall_in_FPI_brakes_at_half_stops_the_motor_and_breaks_the_back_barrier() {
        Load("FPI");
        // The motor already runs before the car enters, so the next assert shows that entering
        // stops it.
        Car.StartMotor();
        Run(0.6f);
        Crossing("OnTriggerEnter");
        Assert.False(Car.isMotorRunning);
        Run(3.1f);
        // 500 is half the brake torque of 1000.
        Assert.Equal(500, Car.axleInfos[0].leftWheel.brakeTorque);
        Assert.True(Barriers.barrierFrontAnimator.GetBool("closing") && Barriers.barrierBackAnimator.GetBool("broken"));
        Assert.False(Barriers.barrierBackAnimator.GetBool("closing"));
        Run(6);
        Assert.True(Train.trainStarted);
    }

    [Fact]
    public void Stall_in_TPI_makes_the_car_a_pickup_and_moves_on_20s_later() {
        Load("TPI");
        Crossing("OnTriggerEnter");
        Assert.NotNull(Car.GetComponent<Pickupable>());
        Run(9.1f);
        Assert.True(Train.trainStarted);
        // At 9.1 + 12.8 = 21.9 s after entering, the scene is still TPI; at 22.1 s it is
        // TransitionFPNI.
        Run(12.8f);
        Assert.Equal("TPI", ActiveScene);
        Run(0.2f);
        Assert.Equal("TransitionFPNI", ActiveScene);
    }

    [Fact]
    public void In_TPI_the_car_leaving_the_crossing_moves_on_9s_later_unless_it_comes_back() {
        Load("TPI");
        Crossing("OnTriggerEnter");
        Run(1);
        Crossing("OnTriggerExit");
        Run(4);
        Crossing("OnTriggerEnter");
        // The car returns 4 s after the exit, and 11.5 s after the exit the scene is still TPI,
        // which is past the 11.1 s by which the run below moves on.
        Run(7.5f);
        Assert.Equal("TPI", ActiveScene);

        // Loading TPI again in the same test replaces the scene's objects without resetting the
        // engine.
        Load("TPI");
        Crossing("OnTriggerEnter");
        Run(1);
        Crossing("OnTriggerExit");
        Run(10.9f);
        Assert.Equal("TPI", ActiveScene);
        Run(0.2f);
        Assert.Equal("TransitionFPNI", ActiveScene);
    }

    [Fact]
    public void Barriers_close_open_and_break_by_name_and_sound_for_7s() {
        Load("TPNI");
        AudioSource sound = Barriers.GetComponent<AudioSource>();
        // With a loop the clip cannot end by itself, so the stop between 6.9 and 7.1 s must come
        // from the barrier.
        sound.loop = true;
        Barriers.CloseBarrier("front");
        Assert.True(Barriers.barrierFrontAnimator.GetBool("closing") && sound.isPlaying);
        Assert.False(Barriers.barrierBackAnimator.GetBool("closing"));
        Run(6.9f);
        Assert.True(sound.isPlaying);
        Run(0.2f);
        Assert.False(sound.isPlaying);

        Barriers.OpenBarrier("back");
        Barriers.BrokeBarrier();
        Assert.True(Barriers.barrierBackAnimator.GetBool("opening") && Barriers.barrierBackAnimator.GetBool("broken"));
        Assert.False(Barriers.barrierFrontAnimator.GetBool("opening"));
    }

    [Fact]
    public void Train_fades_its_sound_in_over_4s_then_moves_until_stopped() {
        Load("TPNI");
        Train.StartTrain();
        Run(2);
        // Half volume at 2 s fits a 4 s fade, and x still at 30 shows the train has not moved yet.
        Assert.Equal(0.5f, Train.GetComponent<AudioSource>().volume, 1);
        Assert.Equal(30, Train.transform.position.x, 3);
        Run(3);
        float x = Train.transform.position.x;
        Assert.True(x < 30);
        Run(1);
        // From 5 s to 6 s the train covers 10 units towards smaller x, and after StopTrain it
        // stays put.
        Assert.Equal(x - 10, Train.transform.position.x, 2);
        Train.StopTrain();
        Run(1);
        Assert.Equal(x - 10, Train.transform.position.x, 2);
    }

    [Theory]
    [InlineData("TPNI", "TransitionTPI")]
    [InlineData("FPNI", "TransitionFPI")]
    [InlineData("TPI", "GameOver")]
    public void Train_hitting_the_chassis_leads_on_by_scene(string level, string next) {
        Load(level);
        Train.gameObject.SendMessage("OnTriggerEnter", Chassis);
        Run(0.6f);
        Assert.Equal(next, ActiveScene);
    }

    [Fact]
    public void End_of_the_track_removes_the_whole_train() {
        Load("TPNI");
        Make("TrackEnd").AddComponent<TrainDestroyEvent>().gameObject.SendMessage("OnTriggerEnter", Find<Collider>("TrainBase"));
        Run();
        Assert.Null(GameObject.Find("Train"));
        Assert.Null(GameObject.Find("TrainBase"));
    }

    [Fact]
    public void Goal_reached_by_the_chassis_leads_to_End() {
        Load("FPNI");
        Make("Goal").AddComponent<WinGameTrigger>();
        // One frame lets WinGameTrigger start before the Goal is entered.
        Run();
        GameObject.Find("Goal").SendMessage("OnTriggerEnter", Chassis);
        Run(3.9f);
        Assert.Equal("FPNI", ActiveScene);
        Run(0.2f);
        Assert.Equal("End", ActiveScene);
    }

    [Fact]
    public void Smoke_plays_its_particles() {
        SmokeEvent smoke = Make("Smoke").AddComponent<SmokeEvent>();
        smoke.smokeParticle = smoke.gameObject.AddComponent<ParticleSystem>();
        smoke.StartSmoke();
        Assert.True(smoke.smokeParticle.isPlaying);
    }
}
