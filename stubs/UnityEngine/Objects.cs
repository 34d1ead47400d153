// A plain stand-in for the Unity engine, which is not rebuilt: the objects and components that the
// scripts and the example call.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Component
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class MonoBehaviour : Component
    {
        internal bool started;
    }

    public class GameObject
    {
        public string name;
        public string tag = "Untagged";
        public int layer;
        internal readonly List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.objects.Add(this);
        }

        public Transform transform { get; }

        /// <summary>Calls the new behaviour's Awake at once, as the engine does.</summary>
        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T { gameObject = this };
            components.Add(component);
            if (component is MonoBehaviour behaviour)
            {
                Engine.Call(behaviour, "Awake");
            }
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        /// <summary>
        /// A tag that is not defined simply finds nothing here and gives null, whereas Unity throws
        /// a UnityException for it.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag) => Engine.objects.FirstOrDefault(o => o.tag == tag);
    }

    public class Transform : Component
    {
        public Vector3 position;
        private Quaternion stored = Quaternion.identity;

        /// <summary>Stored normalised; an all-zero quaternion becomes the identity.</summary>
        public Quaternion rotation
        {
            get => stored;
            set
            {
                float length = (float)Math.Sqrt(value.x * value.x + value.y * value.y + value.z * value.z + value.w * value.w);
                stored = length == 0 ? Quaternion.identity : new Quaternion(value.x / length, value.y / length, value.z / length, value.w / length);
            }
        }

        public Vector3 eulerAngles => stored.eulerAngles;
        public Vector3 forward => stored * Vector3.forward;
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity { get; set; }
        public bool useGravity = true;
    }

    public abstract class Collider : Component
    {
        public bool isTrigger;

        /// <summary>Placed at the transform's position; rotation and scale play no part.</summary>
        public abstract Bounds bounds { get; }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size;

        public override Bounds bounds => new Bounds(transform.position + center, size);
    }

    /// <summary>Upright only: 2 x radius wide and deep, height tall.</summary>
    public class CapsuleCollider : Collider
    {
        public Vector3 center;
        public float radius;
        public float height;

        public override Bounds bounds => new Bounds(transform.position + center, new Vector3(2 * radius, height, 2 * radius));
    }

    public class Animator : Component
    {
        private readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        private readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();

        /// <summary>
        /// Any name can be set here, and an unset one reads 0 or false, whereas Unity's Animator
        /// holds only its controller's parameters and logs a warning for an unknown name.
        /// </summary>
        public void SetFloat(string name, float value) => floats[name] = value;
        public float GetFloat(string name) => floats.GetValueOrDefault(name);
        public void SetBool(string name, bool value) => bools[name] = value;
        public bool GetBool(string name) => bools.GetValueOrDefault(name);
    }
}
