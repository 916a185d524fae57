/*
 * Drives a wheel-collider car from Throttle, Brake and Horizontal input and keeps its lap timing.
 * Checkpoint triggers call SetCheckpoint, which counts a lap only when checkpoints 1 through 7
 * were hit in order before checkpoint 0. The egg calls SetEggBroken, which freezes the timer and
 * blocks lap credit. ResetManager sends Reset, which returns car and egg to their spawn points and
 * clears lap state. FixedUpdate advances the timer, while Update applies torque and steering and
 * copies each collider pose onto its wheel mesh.
 */
using UnityEngine;
using UnityEngine.UI;

public class Racecar : MonoBehaviour
{
    /// <summary>
    /// This is the index order WheelObjects and WheelColliders follow, and the default wheel lists
    /// use these indices; for example, rear wheels 2 and 3 drive.
    /// </summary>
    enum Wheel
    {
        FrontLeft = 0,
        FrontRight = 1,
        RearLeft = 2,
        RearRight = 3
    }

    // Components
    [SerializeField]
    private GameObject[] WheelObjects;
    [SerializeField]
    private WheelCollider[] WheelColliders;
    [SerializeField]
    private Transform CenterOfMass;
    [SerializeField]
    private Transform SpawnPoint;
    [SerializeField]
    private Transform EggSpawnPoint;

    // Properties
    [SerializeField]
    private float MaximumEngineTorque = 100.0f;
    [SerializeField]
    private float MaximumBrakeTorque = 200.0f;
    [SerializeField]
    private float MaximumSteeringAngle = 20.0f;
    [SerializeField]
    private float MaximumSteeringAngleAtSpeed = 15.0f;
    [SerializeField]
    private float MaximumSteeringSpeed = 10.0f;
    /// <summary>
    /// These are indices into WheelColliders; by default the rear wheels drive and brake and the
    /// front wheels steer.
    /// </summary>
    [SerializeField]
    private int[] DriveWheels = new int[] { 2, 3 };
    [SerializeField]
    private int[] BrakeWheels = new int[] { 2, 3 };
    [SerializeField]
    private int[] SteerWheels = new int[] { 0, 1 };

    // State
    [SerializeField]
    private Text LapCounterText;
    [SerializeField]
    private Text LapTimeText;
    [SerializeField]
    private Text BestLapText;
    [SerializeField]
    private Text LastLapText;
    /// <summary>
    /// Lap times are in seconds, and -1 means there is no time yet, which displays as --:--.
    /// </summary>
    private bool mIsEggBroken = false;
    private bool mStartedRacing = false;
    private int mCheckpoint = 0;
    private int mLapCounter = 0;
    private float mLapTime = 0.0f;
    private float mLastLapTime = -1.0f;
    private float mBestLapTime = -1.0f;

    private void Start()
    {
        Rigidbody rb = GetComponent<Rigidbody>();
        rb.centerOfMass = CenterOfMass.localPosition;
        GameObject dummy_car = GameObject.Find("dummy_car");
        // The inertia tensor is copied from a separate object named dummy_car, so that object must
        // exist in the scene.
        rb.inertiaTensor = dummy_car.GetComponent<Rigidbody>().inertiaTensor;
        Reset();
    }

    /// <summary>
    /// Returns car and egg to their spawn transforms with no motion and clears lap progress, but
    /// keeps the best lap. Setting mLapTime to -1 shows --:-- until the car next crosses checkpoint
    /// 0.
    /// </summary>
    private void Reset()
    {
        // Reset Car
        Rigidbody rb_car = GetComponent<Rigidbody>();
        rb_car.velocity = Vector3.zero;
        rb_car.angularVelocity = Vector3.zero;
        rb_car.centerOfMass = CenterOfMass.localPosition;
        transform.position = SpawnPoint.position;
        transform.rotation = SpawnPoint.rotation;

        // Reset Egg
        GameObject egg = GameObject.Find("egg_mesh");
        egg.transform.position = EggSpawnPoint.transform.position;
        egg.transform.rotation = EggSpawnPoint.transform.rotation;
        Rigidbody rb_egg = egg.GetComponent<Rigidbody>();
        rb_egg.velocity = Vector3.zero;
        rb_egg.angularVelocity = Vector3.zero;

        // Reset State
        mStartedRacing = false;
        mIsEggBroken = false;
        mCheckpoint = 0;
        mLapCounter = 0;
        mLapTime = -1.0f;
        mLastLapTime = -1.0f;
        LapCounterText.text = "Lap: " + (mLapCounter + 1);
        LapTimeText.text = "Time: " + SecondsToDisplayString(mLapTime);
        LastLapText.text = "Last: " + SecondsToDisplayString(mLastLapTime);
    }

    public void SetCheckpoint(int checkpoint)
    {
        // Confirm next checkpoint
        if(checkpoint == mCheckpoint+1)
        {
            // Only the checkpoint directly after the last one is accepted, so skipped or repeated
            // checkpoints are ignored.
            mCheckpoint = checkpoint;
            Debug.Log("Checkpoint Update: " + checkpoint);
        }

        // Reset checkpoint; check lap
        if(checkpoint == 0)
        {
            // Check lap
            if(7 == mCheckpoint)
            {
                // Checkpoint 0 closes a lap only after checkpoints 1 through 7 were reached in
                // order and while the egg is whole; a broken egg leaves the frozen time
                // uncredited.
                if(false == mIsEggBroken)
                {
                    mLastLapTime = mLapTime;
                    LastLapText.text = "Last: " + SecondsToDisplayString(mLastLapTime);

                    // A negative best means there is no best yet, so the first credited lap always
                    // becomes the best.
                    if(mLapTime < mBestLapTime || mBestLapTime < 0.0f)
                    {
                        mBestLapTime = mLapTime;
                        BestLapText.text = "Best: " + SecondsToDisplayString(mBestLapTime);
                    }

                    mLapTime = 0.0f;
                    mLapCounter++;
                    LapCounterText.text = "Lap: " + (mLapCounter + 1);
                    LapTimeText.text = "Time: " + SecondsToDisplayString(mLapTime);
                    Debug.Log("Completed Lap: " + mLapCounter);
                }
            }
            
            // The first crossing of checkpoint 0 after a reset starts the timer at zero; later
            // crossings skip this because mStartedRacing stays true.
            if(false == mStartedRacing)
            {
                mLapTime = 0.0f;
                mLapCounter = 0;
                LapTimeText.text = "Time: " + SecondsToDisplayString(mLapTime);
                mStartedRacing = true;
            }

            // Every crossing of checkpoint 0, credited or not, restarts the sequence so checkpoint
            // 1 comes next.
            mCheckpoint = 0;
        }
    }

    /// <summary>
    /// The egg calls this through SendMessage; it stops the timer in FixedUpdate and blocks lap
    /// credit until Reset.
    /// </summary>
    private void SetEggBroken()
    {
        mIsEggBroken = true;
    }

    private void FixedUpdate()
    {
        if(mStartedRacing && false == mIsEggBroken)
        {
            // The timer grows by the fixed step, so it follows physics time rather than frame
            // time.
            mLapTime += Time.fixedDeltaTime;
            LapTimeText.text = "Time: " + SecondsToDisplayString(mLapTime);
        }
    }

    private void Update()
    {
        // Throttle and brake are clamped to 0..1, so a negative axis reading gives zero torque
        // rather than reverse torque.
        float throttle = Mathf.Clamp(Input.GetAxis("Throttle"), 0.0f, 1.0f);
        float brake = Mathf.Clamp(Input.GetAxis("Brake"), 0.0f, 1.0f);
        float steer = Mathf.Clamp(Input.GetAxis("Horizontal"), -1.0f, 1.0f);

        float velocity, engineTorque;
        float steeringAngle;
        Vector3 position;
        Quaternion rotation;

        // Get the car velocity
        Vector3 vel = GetComponent<Rigidbody>().velocity;
        velocity = vel.magnitude;

        // Simulate engine power (multiply by 4 at 0, reduces to 1 at 6)
        engineTorque = MaximumEngineTorque * Mathf.Lerp(3.0f + 1.0f, 1.0f, (velocity / 6.0f));

        // Lerp clamps its factor to 0..1, so torque is 4x the maximum at rest, 2.5x at 3 units/s
        // and 1x at 6 or faster; with the default 100 that is 400, 250 and 100.
        foreach (int wheel in DriveWheels)
        {
            WheelColliders[wheel].motorTorque = throttle * engineTorque;
        }

        foreach (int wheel in BrakeWheels)
        {
            WheelColliders[wheel].brakeTorque = brake * MaximumBrakeTorque;
        }

        // Steering narrows from MaximumSteeringAngle toward MaximumSteeringAngleAtSpeed as speed
        // rises to MaximumSteeringSpeed; with the defaults, 5 units/s gives 17.5 degrees.
        steeringAngle = Mathf.Lerp(MaximumSteeringAngle, MaximumSteeringAngleAtSpeed, velocity / MaximumSteeringSpeed);
        foreach (int wheel in SteerWheels)
        {
            WheelColliders[wheel].steerAngle = steer * steeringAngle;
        }

        position = Vector3.zero;
        rotation = Quaternion.identity;
        // Copies each collider's simulated pose onto its mesh so the visible wheels spin and
        // steer; this needs both arrays to hold four entries in the same order.
        for (int i = 0; i < 4; ++i)
        {
            WheelColliders[i].GetWorldPose(out position, out rotation);
            WheelObjects[i].transform.SetPositionAndRotation(position, rotation);
        }
    }

    private void OnCollisionEnter(Collision collision)
    {
        
    }

    /// <summary>
    /// Formats seconds as MM:SS.mmm, or --:-- for negative input. For 75.25, 1 minute gives 01:, 15
    /// seconds remain giving 15., and 0.25 s gives 250, so the result is 01:15.250.
    /// </summary>
    private string SecondsToDisplayString(float input)
    {
        if(input < 0.0f)
        {
            return "--:--";
        }
        float timeSeconds = input;
        string timeDisplay = "";
        if(timeSeconds > 60.0f)
        {
            int minutes = (int)(timeSeconds / 60.0f);
            timeSeconds -= 60.0f * minutes;
            if(minutes < 10)
            {
                timeDisplay += "0";
            }
            timeDisplay += minutes + ":";
        }
        else
        {
            timeDisplay += "00:";
        }
        int seconds = (int)timeSeconds;
        timeSeconds -= seconds;
        if(seconds < 10)
        {
            timeDisplay += "0";
        }
        timeDisplay += seconds + ".";
        int milliseconds = (int)(timeSeconds * 1000);
        if(milliseconds < 10)
        {
            timeDisplay += "00";
        }
        else if(milliseconds < 100)
        {
            timeDisplay += "0";
        }
        timeDisplay += milliseconds;

        return timeDisplay;
    }
}
