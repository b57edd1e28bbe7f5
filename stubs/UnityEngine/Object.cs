// Stand-in for the Unity engine: objects, components and behaviours, with only what the game's
// scripts and the start call. Not Unity's code; written from those callers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed;

        // A destroyed object compares equal to null, as in Unity
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = (object)a == null || a.destroyed;
            bool bNull = (object)b == null || b.destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object o)
        {
            return o != null;
        }

        public override bool Equals(object other)
        {
            return other is Object o && this == o;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// Copies the object with all its components and the values of their public and
        /// SerializeField fields; references to the original's own parts point at the copy's.
        /// </summary>
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            GameObject copy = new GameObject(original.name + "(Clone)");
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            var parts = new Dictionary<Object, Object> { { original, copy }, { original.transform, copy.transform } };
            foreach(Component part in original.components.Skip(1))
            {
                parts[part] = copy.Attach((Component)Activator.CreateInstance(part.GetType(), true));
            }
            foreach(Component part in original.components.Skip(1))
            {
                for(Type type = part.GetType(); type != typeof(Component); type = type.BaseType)
                {
                    foreach(FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if(!field.IsPublic && !field.IsDefined(typeof(SerializeField)))
                            continue;
                        // Values are copied by reference, so a public array or list ends up shared
                        // by the original and the copy, whereas Unity's Instantiate gives the copy
                        // its own serialized arrays and lists.
                        object value = field.GetValue(part);
                        if(value is Object o && parts.TryGetValue(o, out Object own))
                            value = own;
                        field.SetValue(parts[part], value);
                    }
                }
            }
            copy.activeSelf = original.activeSelf;
            Engine.Log("instantiated " + copy.name + " at " + position);
            Engine.Awake(copy);
            return copy;
        }

        public static void Destroy(Object obj, float t = 0f)
        {
            Engine.destroyAt.Add((obj, Time.time + t));
        }

        public static T FindObjectOfType<T>() where T : Component
        {
            return Engine.objects.Where(o => o.activeSelf).Select(o => o.GetComponent<T>()).FirstOrDefault(c => c != null);
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();

        public Transform transform { get; }
        public bool activeSelf { get; internal set; } = true;

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.objects.Add(this);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            return (T)Attach(new T());
        }

        internal Component Attach(Component part)
        {
            part.gameObject = this;
            components.Add(part);
            return part;
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public void SetActive(bool value)
        {
            // Activating an object that was inactive at scene load never gives its behaviours
            // Awake here, whereas Unity runs Awake on first activation. OnEnable and OnDisable are
            // not called either.
            activeSelf = value;
            if(!value)
            {
                // Its coroutines stop, and its body loses its speed, as in Unity
                Engine.coroutines.RemoveAll(c => c.owner.gameObject == this);
                Rigidbody body = GetComponent<Rigidbody>();
                if(body)
                    body.velocity = Vector3.zero;
            }
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        // The scenes of the start have no child objects, so only the object itself is looked at
        public T GetComponentInChildren<T>()
        {
            return gameObject.GetComponent<T>();
        }

        // Moves the object at each physics step
        internal virtual void Step()
        {
        }
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// This is a plain field, so changing it calls no OnEnable or OnDisable, as Unity's enabled
        /// property would.
        /// </summary>
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            // As in Unity, a coroutine cannot start on an inactive object
            if(!gameObject.activeSelf)
                return null;
            Coroutine coroutine = new Coroutine { owner = this, routine = routine };
            Engine.coroutines.Add(coroutine);
            Engine.Resume(coroutine);
            return coroutine;
        }
    }

    public class Transform : Component
    {
        public Vector3 position;
        public Quaternion rotation = Quaternion.identity;

        public Vector3 eulerAngles { get { return rotation.eulerAngles; } }
        public Vector3 forward { get { return rotation * new Vector3(0, 0, 1); } }

        public Vector3 InverseTransformPoint(Vector3 point)
        {
            return Quaternion.Inverse(rotation) * (point - position);
        }
    }
}
