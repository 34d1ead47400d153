// A plain stand-in for the Unity engine, which is not rebuilt: the engine's services that the scripts
// call, and Engine, the little that runs them (frames, a simple box physics, triggers).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Runs the scene: each frame starts new behaviours, calls FixedUpdate, steps the physics, then calls Update.
    /// </summary>
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        private static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        public static void Clear()
        {
            objects.Clear();
            touching.Clear();
            SetInput(new Dictionary<string, float>(), new string[0]);
            Time.frameCount = 0;
        }

        /// <summary>Axes are held for the coming frames; buttons are down on the first of them only.</summary>
        public static void SetInput(IDictionary<string, float> axes, IEnumerable<string> buttons)
        {
            Input.axes = new Dictionary<string, float>(axes);
            Input.buttonsDown = new HashSet<string>(buttons);
        }

        public static void Step()
        {
            List<MonoBehaviour> behaviours = Components<MonoBehaviour>();
            foreach (MonoBehaviour behaviour in behaviours.Where(b => !b.started))
            {
                behaviour.started = true;
                Call(behaviour, "Start");
            }
            behaviours.ForEach(b => Call(b, "FixedUpdate"));
            StepPhysics();
            behaviours.ForEach(b => Call(b, "Update"));
            Input.buttonsDown.Clear();
            Time.frameCount++;
        }

        private static void StepPhysics()
        {
            List<Collider> colliders = Components<Collider>();
            HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
            foreach (Rigidbody body in Components<Rigidbody>())
            {
                if (body.useGravity)
                {
                    body.velocity = body.velocity + new Vector3(0, -9.81f, 0) * Time.deltaTime;
                }
                body.transform.position = body.transform.position + body.velocity * Time.deltaTime;
                Collider own = body.GetComponent<Collider>();
                foreach (Collider other in colliders.Where(c => c.gameObject != body.gameObject))
                {
                    int axis = LeastOverlap(own.bounds, other.bounds, out float depth);
                    if (axis < 0)
                    {
                        continue;
                    }
                    if (other.isTrigger)
                    {
                        now.Add((own, other));
                        if (!touching.Contains((own, other)))
                        {
                            SendTriggerEnter(own.gameObject, other);
                            SendTriggerEnter(other.gameObject, own);
                        }
                        continue;
                    }
                    Vector3 position = body.transform.position;
                    position[axis] += own.bounds.center[axis] < other.bounds.center[axis] ? -depth : depth;
                    body.transform.position = position;
                    Vector3 velocity = body.velocity;
                    velocity[axis] = 0;
                    body.velocity = velocity;
                }
            }
            touching = now;
        }

        /// <summary>The axis along which two bounds overlap least, and by how much; -1 where they do not overlap.</summary>
        private static int LeastOverlap(Bounds a, Bounds b, out float depth)
        {
            int axis = -1;
            depth = float.MaxValue;
            for (int i = 0; i < 3; i++)
            {
                float overlap = Math.Min(a.max[i] - b.min[i], b.max[i] - a.min[i]);
                if (overlap <= 0)
                {
                    return -1;
                }
                if (overlap < depth)
                {
                    depth = overlap;
                    axis = i;
                }
            }
            return axis;
        }

        private static void SendTriggerEnter(GameObject target, Collider other)
        {
            target.components.OfType<MonoBehaviour>().ToList().ForEach(b => Call(b, "OnTriggerEnter", other));
        }

        internal static List<T> Components<T>() => objects.SelectMany(o => o.components).OfType<T>().ToList();

        /// <summary>Calls a behaviour's message by name, private or not, where it has one.</summary>
        internal static void Call(MonoBehaviour behaviour, string message, params object[] args)
        {
            MethodInfo method = behaviour.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            method?.Invoke(behaviour, BindingFlags.DoNotWrapExceptions, null, args, null);
        }
    }

    public static class Physics
    {
        /// <summary>True when the ray meets, within maxDistance, the bounds of a collider on a layer in layerMask.</summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask)
        {
            direction = direction * (1 / Vector3.Distance(direction, Vector3.zero));
            foreach (Collider collider in Engine.Components<Collider>().Where(c => (layerMask & (1 << c.gameObject.layer)) != 0))
            {
                Bounds bounds = collider.bounds;
                float near = 0, far = maxDistance;
                for (int i = 0; i < 3; i++)
                {
                    if (direction[i] == 0)
                    {
                        far = origin[i] < bounds.min[i] || origin[i] > bounds.max[i] ? -1 : far;
                        continue;
                    }
                    float t1 = (bounds.min[i] - origin[i]) / direction[i], t2 = (bounds.max[i] - origin[i]) / direction[i];
                    near = Math.Max(near, Math.Min(t1, t2));
                    far = Math.Min(far, Math.Max(t1, t2));
                }
                if (near <= far)
                {
                    return true;
                }
            }
            return false;
        }
    }

    public static class Input
    {
        internal static Dictionary<string, float> axes = new Dictionary<string, float>();
        internal static HashSet<string> buttonsDown = new HashSet<string>();

        /// <summary>The value held this frame; 0 for an axis not held.</summary>
        public static float GetAxis(string axisName) => axes.GetValueOrDefault(axisName);

        /// <summary>True only on the frame the button went down.</summary>
        public static bool GetButtonDown(string buttonName) => buttonsDown.Contains(buttonName);
    }

    public static class Time
    {
        /// <summary>The fixed step, in Update and FixedUpdate alike.</summary>
        public static float deltaTime => 0.02f;
        public static int frameCount { get; internal set; }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public static class Cursor
    {
        public static bool visible { get; set; } = true;
    }
}
