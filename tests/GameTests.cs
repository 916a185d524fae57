/*
 * Runs the example through its text commands and checks the printed status and object transforms.
 * The constructor calls Example.Build, and xUnit makes a new instance for each test, so each test
 * starts on a freshly built scene. The scene list and input state are static and shared, which is
 * why parallel test runs are turned off. Play runs its commands through Example.Run in order and
 * returns the status line that follows.
 */
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests
{
    /// <summary>
    /// The expected car position is checkpoint_0's, and the expected egg position is one unit above
    /// it.
    /// </summary>
    private const string Start = "car (-36.96, 0.00, -15.31) egg (-36.96, 1.00, -15.31)";
    /// <summary>
    /// k runs from 1 to 8 and 8 % 8 is 0, so the lap visits checkpoints 1 to 7 and ends at
    /// checkpoint 0.
    /// </summary>
    private static readonly string[] Lap = Enumerable.Range(1, 8).Select(k => "checkpoint " + k % 8).ToArray();

    public GameTests() => Example.Build();

    private static string Play(params string[] commands)
    {
        commands.ToList().ForEach(Example.Run);
        return Example.Status();
    }

    private static Transform Find(string name) => GameObject.Find(name).transform;

    private static string Wheels() => string.Join(" ", Enumerable.Range(0, 4).Select(Example.Wheel).Select(w => $"{w.motorTorque}/{w.brakeTorque}/{w.steerAngle}"));

    [Fact]
    public void StartPutsCarEggHudAndCameraInPlace()
    {
        // The expected camera is 5 up and 5 back along -z from the car, and its forward (0, -0.71,
        // 0.71) points 45 degrees down.
        Assert.StartsWith("Lap: 1 Time: --:-- Best: --:-- Last: --:-- | reset screen hidden | " + Start + " camera (-36.96, 5.00, -20.31)", Play());
        Assert.Equal("(0.00, -0.71, 0.71)", Find("camera").forward.ToString());
        Assert.Equal(Find("dummy_car").GetComponent<Rigidbody>().inertiaTensor, Find("racecar").GetComponent<Rigidbody>().inertiaTensor);
        Assert.Equal(Find("center_of_mass").localPosition, Find("racecar").GetComponent<Rigidbody>().centerOfMass);
    }

    [Fact]
    public void DriveSetsTorquesSteeringAndWheelPoses()
    {
        Play("axis Throttle 1", "axis Brake 1", "axis Horizontal 1", "frames 1");
        Assert.Equal("0/0/20 0/0/20 400/200/0 400/200/0", Wheels());
        Play("checkpoint 3", "speed 12", "frames 1");
        Assert.Equal("0/0/15 0/0/15 100/200/0 100/200/0", Wheels());
        Assert.All(Enumerable.Range(0, 4), i => Assert.Equal(Example.Wheel(i).transform.position.ToString(), Find("wheel_mesh_" + i).position.ToString()));
    }

    [Fact]
    public void FullLapSetsLastBestAndLapCounter()
    {
        // 25 frames at the 0.02 s fixed step are 0.5 s, the expected lap time.
        Play("checkpoint 0", "frames 25");
        Assert.StartsWith("Lap: 2 Time: 00:00.000 Best: 00:00.500 Last: 00:00.500", Play(Lap));
    }

    [Fact]
    public void LapRules()
    {
        Play("checkpoint 0");
        Assert.StartsWith("Lap: 1 ", Play(Lap.Where(command => "checkpoint 2" != command).ToArray()));
        Play("frames 25");
        Play(Lap);
        // 3100 frames at 0.02 s are 62 s.
        Play("frames 3100");
        Assert.StartsWith("Lap: 3 Time: 00:00.000 Best: 00:00.500 Last: 01:02.001", Play(Lap));
    }

    [Fact]
    public void EggBreaksOnAnythingButTheRacecarAndStopsTheLap()
    {
        string before = Play("checkpoint 0", "frames 25");
        Assert.Equal(before, Play("hit racecar"));
        Play("hit ground", "frames 10");
        Assert.StartsWith("Lap: 1 Time: 00:00.500 Best: --:-- Last: --:-- | reset screen shown", Play(Lap));
    }

    [Fact]
    public void ResetButtonPutsCarAndEggBackAndKeepsBest()
    {
        Play("checkpoint 0", "frames 25");
        Play(Lap);
        Play("checkpoint 3", "speed 12", "hit ground");
        // The egg is moved and given speed first, so the later asserts show what the reset puts
        // back.
        Find("egg_mesh").position = Vector3.zero;
        Find("egg_mesh").GetComponent<Rigidbody>().velocity = new Vector3(0.0f, -3.0f, 0.0f);
        Assert.StartsWith("Lap: 1 Time: --:-- Best: 00:00.500 Last: --:-- | reset screen hidden | " + Start, Play("press Reset", "frames 1"));
        Assert.Equal("(0.00, 0.00, 1.00)", Find("racecar").forward.ToString());
        Assert.Equal(Vector3.zero, Find("racecar").GetComponent<Rigidbody>().velocity);
        Assert.Equal(Vector3.zero, Find("egg_mesh").GetComponent<Rigidbody>().velocity);
    }

    [Fact]
    public void CameraMovesAFifthOfTheWayBehindTheCar()
    {
        Assert.EndsWith("camera (-33.63, 5.00, -8.85) | motor 0 brake 0 steer 0", Play("checkpoint 2", "frames 1"));
        Assert.Equal("(0.37, -0.10, 0.92)", Find("camera").forward.ToString());
    }
}
