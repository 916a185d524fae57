// The example does the engine's part: builds the scene, runs frames, turns typed commands into input and events.
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static class Example
{
    /// <summary>
    /// Each name is both a scene object given a Text in Build and a non-public Racecar field that
    /// Set fills with that Text; Status prints them in this order.
    /// </summary>
    private static readonly string[] mHud = { "LapCounterText", "LapTimeText", "BestLapText", "LastLapText" };

    /// <summary>
    /// Runs until ReadLine returns null at the end of input, printing the status after Build and
    /// again after every command.
    /// </summary>
    public static void Main()
    {
        Build();
        Console.WriteLine(Status());
        for (string line; null != (line = Console.ReadLine());)
        {
            Run(line);
            Console.WriteLine(Status());
        }
    }

    /// <summary>
    /// The scene list and the Input collections are static, so they are cleared first; otherwise a
    /// second Build would keep the old objects and Find would return those.
    /// </summary>
    public static void Build()
    {
        GameObject.scene.Clear();
        Input.axes.Clear();
        Input.buttonsDown.Clear();
        GameObject car = Create("racecar");
        car.AddComponent<Rigidbody>();
        Racecar racecar = car.AddComponent<Racecar>();
        Create("primary_body", car).AddComponent<Collider>();
        Set(racecar, "CenterOfMass", Create("center_of_mass", car, new Vector3(0.0f, -0.3f, 0.0f)).transform);
        Set(racecar, "EggSpawnPoint", Create("egg_spawn_point", car, new Vector3(0.0f, 1.0f, 0.0f)).transform);
        // Wheels 0 and 1 sit at z = 1.3 and wheels 2 and 3 at z = -1.3; even indices get x = -0.8
        // and odd ones x = 0.8.
        Set(racecar, "WheelColliders", Enumerable.Range(0, 4).Select(i => Create("wheel_collider_" + i, car, new Vector3(i % 2 * 1.6f - 0.8f, 0.0f, i < 2 ? 1.3f : -1.3f)).AddComponent<WheelCollider>()).ToArray());
        Set(racecar, "WheelObjects", Enumerable.Range(0, 4).Select(i => Create("wheel_mesh_" + i, car)).ToArray());
        Create("dummy_car").AddComponent<Rigidbody>().inertiaTensor = new Vector3(1.5f, 2.0f, 0.8f);
        Create("egg_mesh").AddComponent<Rigidbody>().gameObject.AddComponent<Egg>();
        Create("ground");

        // An octagon of radius 40; from checkpoint 0, checkpoint 1 lies along +z.
        for (int k = 0; k < 8; ++k)
        {
            // For k = 0 the angle is -π/8, giving (-36.96, 0, -15.31); k = 1 gives (-36.96, 0,
            // 15.31).
            float angle = (k - 0.5f) * MathF.PI / 4.0f;
            Set(Create("checkpoint_" + k, null, new Vector3(-40.0f * MathF.Cos(angle), 0.0f, 40.0f * MathF.Sin(angle))).AddComponent<Checkpoint>(), "CheckpointID", k);
        }
        Set(racecar, "SpawnPoint", Create("spawn_point", null, GameObject.Find("checkpoint_0").transform.position).transform);

        foreach (string text in mHud)
        {
            Set(racecar, text, Create(text).AddComponent<Text>());
        }
        GameObject.Find("BestLapText").GetComponent<Text>().text = "Best: --:--";
        GameObject resetScreen = Create("reset_screen");
        resetScreen.SetActive(false);
        ResetManager resetManager = Create("reset_manager").AddComponent<ResetManager>();
        Set(resetManager, "ResetScreen", resetScreen);
        Set(resetManager, "Racecar", car);
        Set(Create("camera").AddComponent<Camera>(), "Target", car);
        // Start is sent last, once every field above has been filled.
        Broadcast("Start");
    }

    public static void Run(string line)
    {
        // The key is the first word plus the word count: "frames 25" gives "frames2", "axis
        // Throttle 1" gives "axis3", and a blank line gives "0", which reaches the help text.
        string[] word = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        string command = string.Concat(word.Take(1)) + word.Length;
        bool number = float.TryParse(word.LastOrDefault(), out float value);
        GameObject named = GameObject.Find(word.ElementAtOrDefault(1));
        GameObject checkpoint = GameObject.Find("checkpoint_" + word.ElementAtOrDefault(1));
        Transform car = GameObject.Find("racecar").transform;
        if ("axis3" == command && number)
        {
            Input.axes[word[1]] = value;
        }
        else if ("press2" == command)
        {
            Input.buttonsDown.Add(word[1]);
        }
        else if ("frames2" == command && number)
        {
            // FixedUpdate goes out before Update in each frame, and buttons are cleared afterwards
            // so a press lasts one frame; a count such as 2.5 runs three frames.
            for (int i = 0; i < value; ++i)
            {
                Broadcast("FixedUpdate");
                Broadcast("Update");
                Input.buttonsDown.Clear();
            }
        }
        else if ("speed2" == command && number)
        {
            car.GetComponent<Rigidbody>().velocity = car.forward * value;
        }
        else if ("checkpoint2" == command && null != checkpoint)
        {
            car.position = checkpoint.transform.position;
            // The car faces the next checkpoint, with 7 wrapping to 0, then the checkpoint gets
            // OnTriggerEnter with primary_body's collider as if the car had driven through it.
            car.LookAt(GameObject.Find("checkpoint_" + (value + 1) % 8).transform);
            checkpoint.SendMessage("OnTriggerEnter", GameObject.Find("primary_body").GetComponent<Collider>());
        }
        else if ("hit2" == command && null != named)
        {
            GameObject.Find("egg_mesh").SendMessage("OnCollisionEnter", new Collision { gameObject = named });
        }
        else
        {
            Console.WriteLine("Commands: axis NAME VALUE, press NAME, frames N, speed V, checkpoint K, hit NAME");
        }
    }

    /// <summary>
    /// Wheel 2 is a rear wheel and wheel 0 a front one, so rear torques and front steering are
    /// shown.
    /// </summary>
    public static string Status()
    {
        return string.Join(" ", mHud.Select(n => GameObject.Find(n).GetComponent<Text>().text))
            + " | reset screen " + (GameObject.Find("reset_screen").activeSelf ? "shown" : "hidden")
            + " | car " + Position("racecar") + " egg " + Position("egg_mesh") + " camera " + Position("camera")
            + " | motor " + Wheel(2).motorTorque + " brake " + Wheel(2).brakeTorque + " steer " + Wheel(0).steerAngle;
    }

    public static WheelCollider Wheel(int i) => GameObject.Find("wheel_collider_" + i).GetComponent<WheelCollider>();

    private static Vector3 Position(string name) => GameObject.Find(name).transform.position;

    /// <summary>
    /// With no parent the given local position is also the world position; with a parent it is
    /// relative to that parent, so children follow the car.
    /// </summary>
    private static GameObject Create(string name, GameObject parent = null, Vector3 position = default)
    {
        GameObject created = new GameObject(name);
        created.transform.parent = parent?.transform;
        created.transform.localPosition = position;
        return created;
    }

    /// <summary>
    /// Only non-public instance fields are looked up, so the name must match such a field on the
    /// object's type.
    /// </summary>
    private static void Set(object behaviour, string field, object value)
    {
        behaviour.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(behaviour, value);
    }

    private static void Broadcast(string methodName)
    {
        // Objects get the message in creation order.
        foreach (GameObject o in GameObject.scene)
        {
            o.SendMessage(methodName);
        }
    }
}
