// Stand-in for the Unity engine: the camera, body, animator, sound, UI and navigation components
// and the inspector attributes that the game's scripts use. Not Unity's code; nothing is drawn or
// heard: what would be is written out by the engine stand-in.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;
        public float aspect = 16f / 9f;

        public static Camera main
        {
            get { return FindObjectOfType<Camera>(); }
        }
    }

    /// <summary>
    /// Moves its object by its velocity at each physics step; there is no gravity.
    /// </summary>
    public class Rigidbody : Component
    {
        public Vector3 velocity;

        internal override void Step()
        {
            transform.position += velocity * Time.fixedDeltaTime;
        }
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        readonly Dictionary<string, float> speeds = new Dictionary<string, float>();

        public float GetFloat(string name)
        {
            return floats.TryGetValue(name, out float value) ? value : 0f;
        }

        // Eases toward value over dampTime
        public void SetFloat(string name, float value, float dampTime, float deltaTime)
        {
            speeds.TryGetValue(name, out float speed);
            floats[name] = dampTime > 0 ? Mathf.SmoothDamp(GetFloat(name), value, ref speed, dampTime) : value;
            speeds[name] = speed;
        }

        public void SetTrigger(string name)
        {
            Engine.Log("animation " + gameObject.name + ": " + name);
        }
    }

    public class AudioClip : Object
    {
    }

    public class Sprite : Object
    {
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;

        public void Play()
        {
            Engine.Log("sound " + gameObject.name + ": " + (clip ? clip.name : "none"));
        }
    }

    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header)
        {
        }
    }

    public class SpaceAttribute : Attribute
    {
    }

    public class SerializeField : Attribute
    {
    }

    public class HideInInspector : Attribute
    {
    }

    public class RequireComponent : Attribute
    {
        public RequireComponent(Type type)
        {
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        string shown;

        public string text
        {
            get { return shown; }
            set
            {
                if(value != shown)
                    Engine.Log("text " + gameObject.name + ": " + value?.Replace("\n", "\\n"));
                shown = value;
            }
        }
    }

    public class Image : Behaviour
    {
        Sprite shown;

        public Sprite sprite
        {
            get { return shown; }
            set
            {
                if(value != shown)
                    Engine.Log("image " + gameObject.name + ": " + value.name);
                shown = value;
            }
        }
    }
}

namespace UnityEngine.AI
{
    /// <summary>
    /// Walks its object straight to the destination at speed over a flat floor, one step a frame.
    /// </summary>
    public class NavMeshAgent : Behaviour
    {
        public float speed;
        Vector3? destination;

        public bool SetDestination(Vector3 target)
        {
            destination = target;
            return true;
        }

        internal override void Step()
        {
            if(!enabled || destination == null)
                return;
            Vector3 way = destination.Value - transform.position;
            float step = speed * Time.deltaTime;
            transform.position = way.magnitude <= step ? destination.Value : transform.position + way / way.magnitude * step;
        }
    }
}
