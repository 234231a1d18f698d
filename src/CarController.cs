/*
 * Physics car built on wheel colliders: callers set target torque, brake and steering values, and
 * FixedUpdate applies them to the wheels axle by axle and copies the wheel poses onto the visual
 * meshes. A motor state kept in coroutines and the current audio clip decides when torque is
 * applied. StartMotor plays the start clip, then loops the drive sound and marks the motor
 * running; StopMotor plays the stall clip or cancels a pending start. ResetPosition returns the
 * car to where it stood at Start.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CarController : MonoBehaviour {
    public List<AxleInfo> axleInfos; // the information about each individual axle
    public float maxMotorTorque; // maximum torque the motor can apply to wheel
    public float maxSteeringAngle; // maximum steer angle the wheel can have
    public float maxBrakeTorque; // maximum torque the brake can have on the wheel
    /// <summary>
    /// Index order matters: 0 and 1 are the front left and right wheels, and 2 and 3 are the back
    /// ones, as FixedUpdate uses them.
    /// </summary>
    public GameObject[] visualWheels = new GameObject[4]; // visual wheels of the vehicle

    public AudioClip sfxDrive;
    public AudioClip sfxMotorStart;
    public AudioClip sfxMotorStall;

    private float currentMotorTorque; // current torque
    private float currentBrakeTorque; // current brake torque
    private float currentSteeringAngle; // current steering angle of the wheels
    private bool motorRunning = false;
    /// <summary>
    /// Set by StopMotor while the start clip plays, so that MotorStartRoutine never marks an
    /// interrupted start as running.
    /// </summary>
    private bool interruptStart = false;
    private IEnumerator motorStartRoutine;

    //---Respawn variables
    private Vector3 startPosition;
    private Quaternion startRotation;
    /// <summary>
    /// Taken by FixedUpdate from a powered axle while the motor runs and used by StopMotor to zero
    /// that axle's torque, so it stays unset until the motor has run at least once.
    /// </summary>
    private AxleInfo motorAxle;
    private AudioSource audioSource;

    public bool isMotorRunning {
        get { return motorRunning; }
        set { motorRunning = value; }
    }

    void Start() {
        audioSource = GetComponent<AudioSource>();

        startPosition = transform.position;
        startRotation = transform.rotation;
    }

    void FixedUpdate() {    
        foreach (AxleInfo axleInfo in axleInfos) {
            if(axleInfo.steering) {
                axleInfo.leftWheel.steerAngle = currentSteeringAngle;
                axleInfo.rightWheel.steerAngle = currentSteeringAngle;
            }

            // Torque reaches the powered wheels only while the motor runs; StopMotor zeroes it
            // itself because this branch stops writing once motorRunning is false.
            if (axleInfo.powered && motorRunning) {
                motorAxle = axleInfo;
                axleInfo.leftWheel.motorTorque = currentMotorTorque;
                axleInfo.rightWheel.motorTorque = currentMotorTorque;
                // Engine pitch rises with throttle in either direction: half of maxMotorTorque
                // gives a pitch of 1.5, and full torque gives 2.
                audioSource.pitch = 1f + Mathf.Abs(currentMotorTorque) / maxMotorTorque;
            }

            if(axleInfo.braking) {
                axleInfo.leftWheel.brakeTorque = currentBrakeTorque;
                axleInfo.rightWheel.brakeTorque = currentBrakeTorque;
            }

            //---Make sure the apply local transform of wheels to the visual model
            if(axleInfo.front) {
                ApplyLocalPositionToVisuals(axleInfo.leftWheel, visualWheels[0]);
                ApplyLocalPositionToVisuals(axleInfo.rightWheel, visualWheels[1]);
            }
            if (axleInfo.back) {
                ApplyLocalPositionToVisuals(axleInfo.leftWheel, visualWheels[2]);
                ApplyLocalPositionToVisuals(axleInfo.rightWheel, visualWheels[3]);
            }
        }
    }

    void ApplyLocalPositionToVisuals(WheelCollider wheelCollider, GameObject visualWheel) {
        Vector3 position;
        Quaternion rotation;
        // GetWorldPose gives the collider's simulated wheel position and spin, so the mesh follows
        // suspension travel and steering.
        wheelCollider.GetWorldPose(out position, out rotation);
        
        visualWheel.transform.position = position;
        visualWheel.transform.rotation = rotation;
    }

    public void Accelerate(float acclFactor) {
        // The factor is clamped to -1..1, and a negative value drives backward; for example, 1.7
        // with a maxMotorTorque of 300 gives 300.
        currentMotorTorque = maxMotorTorque * Mathf.Clamp(acclFactor, -1f, 1f);
    }

    public void Brake(float brakeFactor) {
        currentBrakeTorque = maxBrakeTorque * Mathf.Clamp(brakeFactor, 0f, 1f);
    }

    public void Steering(float steeringAngle) {
        currentSteeringAngle = Mathf.Clamp(steeringAngle, -maxSteeringAngle, maxSteeringAngle);
    }

    public void StartMotor() {
        interruptStart = false;
        motorStartRoutine = MotorStartRoutine();
        StartCoroutine(motorStartRoutine);
    }

    private IEnumerator MotorStartRoutine() {
        // StartMotor may be called before this component's Start has run, as AICar does from its
        // own Start, so the audio source is fetched here if it is still missing.
        if(audioSource == null) {
            audioSource = GetComponent<AudioSource>();
        }

        audioSource.pitch = 1f;
        audioSource.clip = sfxMotorStart;
        audioSource.Play();
        // Switches to the drive sound 2.5 seconds before the start clip ends, for example after
        // 1.5 seconds of a 4-second clip.
        yield return new WaitForSeconds(sfxMotorStart.length - 2.5f);

        if (!interruptStart) {
            audioSource.clip = sfxDrive;
            audioSource.Play();
            audioSource.loop = true;

            motorRunning = true;
        }       
    }

    public void StallMotor() {
        StartCoroutine(StallMotorRoutine());
    }

    private IEnumerator StallMotorRoutine() {
        // StopMotor plays the stall clip first; after that clip's length, the start clip loops
        // until StopStall stops it.
        StopMotor();

        yield return new WaitForSeconds(sfxMotorStall.length);
        audioSource.clip = sfxMotorStart;
        audioSource.loop = true;
        audioSource.Play();
    }

    public void StopStall() {
        if (audioSource.clip == sfxMotorStart && audioSource.isPlaying) {
            audioSource.loop = false;
            audioSource.Stop();
        }
    }

    public void StopMotor() {
        // The current clip shows the motor state: the drive sound playing means running, and the
        // start sound playing means a start is still pending.
        if (audioSource.clip == sfxDrive && audioSource.isPlaying) {
            motorAxle.leftWheel.motorTorque = 0;
            motorAxle.rightWheel.motorTorque = 0;

            audioSource.loop = false;
            audioSource.Stop();
            audioSource.pitch = 1f;
            audioSource.clip = sfxMotorStall;
            audioSource.Play();
        } else if (audioSource.clip == sfxMotorStart && audioSource.isPlaying) {
            interruptStart = true;
            if (motorStartRoutine != null) StopCoroutine(motorStartRoutine);
        }

        motorRunning = false;
    }

    public void ResetPosition() {
        currentBrakeTorque = 0f;
        currentMotorTorque = 0f;
        currentSteeringAngle = 0f;

        foreach (AxleInfo axleInfo in axleInfos) {
            if (axleInfo.steering) {
                axleInfo.leftWheel.steerAngle = currentSteeringAngle;
                axleInfo.rightWheel.steerAngle = currentSteeringAngle;
            }

            if (axleInfo.powered && motorRunning) {
                axleInfo.leftWheel.motorTorque = currentMotorTorque;
                axleInfo.rightWheel.motorTorque = currentMotorTorque;
            }

            if (axleInfo.braking) {
                axleInfo.leftWheel.brakeTorque = currentBrakeTorque;
                axleInfo.rightWheel.brakeTorque = currentBrakeTorque;
            }
        }
        // Stops the body's linear motion before the car is moved back to the pose recorded in
        // Start.
        GetComponent<Rigidbody>().velocity = Vector3.zero;
        audioSource.pitch = 1f;
        audioSource.Stop();
        motorRunning = false;

        transform.position = startPosition;
        transform.rotation = startRotation;
    }

    /// <summary>
    /// Serializable so that each axle's wheel colliders and role flags can be set in the axleInfos
    /// list; front and back choose which visual wheel slots the axle moves.
    /// </summary>
    [System.Serializable]
    public class AxleInfo {
        public WheelCollider leftWheel;
        public WheelCollider rightWheel;
        public bool front;
        public bool back;
        public bool powered; // is this wheel attached to motor?
        public bool steering; // does this wheel apply steering?
        public bool braking; // does this wheel apply breaking?
    }

    private void OnCollisionEnter(Collision collision) {
        if(collision.gameObject.tag == "CarCollisionIgnore") { //---Ignores the collision with this train
            Physics.IgnoreCollision(collision.collider, GetComponent<Collider>());
        }
    }
}
