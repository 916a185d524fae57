// A plain stand-in for the Unity engine: only what the game's scripts and the example call. No physics is simulated.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class SerializeField : Attribute
    {
    }

    public class GameObject
    {
        public static readonly List<GameObject> scene = new List<GameObject>();
        private readonly List<Component> mComponents = new List<Component>();
        public string name;
        public bool activeSelf = true;
        public readonly Transform transform;

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            scene.Add(this);
        }

        /// <summary>
        /// Unlike Unity's GameObject.Find, which returns only active objects, this searches every
        /// object, inactive ones included, and returns the first created with the name.
        /// </summary>
        public static GameObject Find(string name) => scene.Find(o => name == o.name);
        public T GetComponent<T>() where T : Component => mComponents.OfType<T>().FirstOrDefault();
        public void SetActive(bool value) => activeSelf = value;

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T { gameObject = this };
            mComponents.Add(component);
            return component;
        }

        /// <summary>
        /// A method name that no component defines is skipped silently here, whereas Unity by
        /// default logs an error when a message has no receiver.
        /// </summary>
        public void SendMessage(string methodName, object value = null)
        {
            foreach (MonoBehaviour behaviour in mComponents.OfType<MonoBehaviour>())
            {
                MethodInfo method = behaviour.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                method?.Invoke(behaviour, 0 == method.GetParameters().Length ? null : new[] { value });
            }
        }

        public void SendMessageUpwards(string methodName, object value)
        {
            for (Transform t = transform; null != t; t = t.parent)
            {
                t.gameObject.SendMessage(methodName, value);
            }
        }
    }

    public class Component
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();
        public void SendMessage(string methodName) => gameObject.SendMessage(methodName);
        public static T FindObjectOfType<T>() where T : Component => GameObject.scene.Select(o => o.GetComponent<T>()).FirstOrDefault(c => null != c);
    }

    public class MonoBehaviour : Component
    {
    }

    public class Transform : Component
    {
        public Transform parent;
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        private Vector3 ParentPosition => null == parent ? Vector3.zero : parent.position;
        private Quaternion ParentRotation => null == parent ? Quaternion.identity : parent.rotation;

        public Vector3 position
        {
            get => ParentPosition + ParentRotation * localPosition;
            set => localPosition = Quaternion.Inverse(ParentRotation) * (value - ParentPosition);
        }

        public Quaternion rotation
        {
            get => ParentRotation * localRotation;
            set => localRotation = Quaternion.Inverse(ParentRotation) * value;
        }

        public Vector3 forward => rotation * new Vector3(0.0f, 0.0f, 1.0f);

        public void SetPositionAndRotation(Vector3 position, Quaternion rotation) => (this.position, this.rotation) = (position, rotation);

        public void LookAt(Transform target)
        {
            Vector3 d = target.position - position;
            rotation = Quaternion.Turn(MathF.Atan2(d.x, d.z), 0, 1, 0) * Quaternion.Turn(MathF.Atan2(-d.y, MathF.Sqrt(d.x * d.x + d.z * d.z)), 1, 0, 0);
        }
    }

    public struct Vector3
    {
        public float x, y, z;
        public static readonly Vector3 zero = new Vector3();

        public Vector3(float x, float y, float z) => (this.x, this.y, this.z) = (x, y, z);

        public float magnitude => MathF.Sqrt(x * x + y * y + z * z);
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => a + b * -1.0f;
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public static Vector3 operator /(Vector3 a, float d) => a * (1.0f / d);
        public override string ToString() => $"({x:F2}, {y:F2}, {z:F2})";
    }

    public struct Quaternion
    {
        public float x, y, z, w;
        public static readonly Quaternion identity = new Quaternion(0.0f, 0.0f, 0.0f, 1.0f);

        public Quaternion(float x, float y, float z, float w) => (this.x, this.y, this.z, this.w) = (x, y, z, w);

        public static Quaternion Inverse(Quaternion q) => new Quaternion(-q.x, -q.y, -q.z, q.w);

        internal static Quaternion Turn(float radians, float x, float y, float z)
        {
            float s = MathF.Sin(radians / 2.0f);
            return new Quaternion(x * s, y * s, z * s, MathF.Cos(radians / 2.0f));
        }

        public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(
            a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
            a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
            a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
            a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);

        public static Vector3 operator *(Quaternion q, Vector3 v)
        {
            Quaternion turned = q * new Quaternion(v.x, v.y, v.z, 0.0f) * Inverse(q);
            return new Vector3(turned.x, turned.y, turned.z);
        }
    }

    public class Rigidbody : Component
    {
        /// <summary>
        /// These fields only hold values: no physics runs, so velocity never moves a body, unlike
        /// in Unity.
        /// </summary>
        public Vector3 velocity, angularVelocity, centerOfMass, inertiaTensor;
    }

    public class Collider : Component
    {
    }

    public class WheelCollider : Collider
    {
        public float motorTorque, brakeTorque, steerAngle;

        /// <summary>
        /// This gives the collider's own transform, whereas Unity gives the wheel's pose with
        /// suspension travel, steering and spin.
        /// </summary>
        public void GetWorldPose(out Vector3 pos, out Quaternion quat)
        {
            pos = transform.position;
            quat = transform.rotation;
        }
    }

    public class Collision
    {
        public GameObject gameObject;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public static class Time
    {
        public static float fixedDeltaTime = 0.02f;
    }

    public static class Mathf
    {
        public static float Clamp(float value, float min, float max) => Math.Clamp(value, min, max);
        public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp(t, 0.0f, 1.0f);
    }

    public static class Input
    {
        public static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        public static readonly HashSet<string> buttonsDown = new HashSet<string>();
        /// <summary>
        /// An unknown axis reads as 0 here; Unity throws an ArgumentException for an axis that is
        /// not set up.
        /// </summary>
        public static float GetAxis(string axisName) => axes.GetValueOrDefault(axisName);
        public static bool GetButtonDown(string buttonName) => buttonsDown.Contains(buttonName);
    }
}

namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text;
    }
}
