// Stand-in for the Unity engine: the frame loop, time, coroutines, scene loading, PlayerPrefs and
// quitting, with only what the game's scripts and the start call. Not Unity's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Does the engine's part: keeps the running scene, runs its frames at a fixed 0.02 s and
    /// writes what a player would see and hear, one line each, led by the game time.
    /// </summary>
    public static class Engine
    {
        public static bool quit { get; internal set; }
        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<Coroutine> coroutines = new List<Coroutine>();
        internal static List<(Object obj, float time)> destroyAt = new List<(Object, float)>();
        internal static int frame;
        internal static int scene;
        internal static int sceneToLoad;
        static Dictionary<int, Action> builders;
        static TextWriter output;

        /// <summary>
        /// Starts a new run: nothing is kept from an earlier one, and scene 0 loads.
        /// </summary>
        public static void Start(TextWriter writer, Dictionary<int, Action> sceneBuilders)
        {
            output = writer;
            builders = sceneBuilders;
            quit = false;
            frame = 0;
            // PlayerPrefs live only in memory and are emptied at each Start, whereas Unity writes
            // them to disk and keeps them between runs.
            PlayerPrefs.values.Clear();
            Load(0);
        }

        /// <summary>
        /// Builds an object that is not in the running scene, to be copied with Instantiate.
        /// </summary>
        public static GameObject Prefab(string name)
        {
            GameObject prefab = new GameObject(name);
            objects.Remove(prefab);
            return prefab;
        }

        public static IEnumerable<GameObject> ActiveObjects()
        {
            return objects.Where(o => o.activeSelf).ToList();
        }

        internal static void Log(string text)
        {
            output.WriteLine(Time.time.ToString("0.00") + " " + text);
        }

        public static void Frame()
        {
            foreach(MonoBehaviour behaviour in Running().Where(b => !b.started))
            {
                behaviour.started = true;
                Call(behaviour, "Start");
            }
            Call("FixedUpdate");
            foreach(GameObject o in ActiveObjects())
            {
                o.components.ForEach(c => c.Step());
            }
            Call("Update");
            foreach(Coroutine coroutine in coroutines.ToList())
            {
                if(coroutines.Contains(coroutine) && Ready(coroutine))
                    Resume(coroutine);
            }
            foreach(var due in destroyAt.Where(d => d.time <= Time.time + 0.001f).ToList())
            {
                destroyAt.Remove(due);
                Destroy(due.obj);
            }
            frame++;
            if(sceneToLoad >= 0)
                Load(sceneToLoad);
        }

        internal static void Awake(GameObject o)
        {
            o.components.OfType<MonoBehaviour>().ToList().ForEach(b => Call(b, "Awake"));
        }

        internal static void Resume(Coroutine coroutine)
        {
            if(!coroutine.routine.MoveNext())
            {
                coroutines.Remove(coroutine);
                // Whoever waits on this one goes on at once
                foreach(Coroutine waiting in coroutines.Where(c => c.wait == coroutine).ToList())
                {
                    Resume(waiting);
                }
                return;
            }
            coroutine.wait = coroutine.routine.Current;
            coroutine.frame = frame;
            if(coroutine.wait is WaitForSeconds delay)
                coroutine.time = Time.time + delay.seconds;
        }

        static bool Ready(Coroutine coroutine)
        {
            if(coroutine.wait is Coroutine other)
                return !coroutines.Contains(other);
            if(coroutine.wait is WaitForSeconds)
                return Time.time >= coroutine.time - 0.001f;
            return frame > coroutine.frame;
        }

        // The enabled behaviours on the active objects
        static List<MonoBehaviour> Running()
        {
            return ActiveObjects().SelectMany(o => o.components.OfType<MonoBehaviour>()).Where(b => b.enabled).ToList();
        }

        static void Call(string method)
        {
            Running().Where(b => b.started).ToList().ForEach(b => Call(b, method));
        }

        static void Call(MonoBehaviour behaviour, string method)
        {
            if(behaviour.destroyed || !behaviour.gameObject.activeSelf || !behaviour.enabled && method != "Awake")
                return;
            var found = behaviour.GetType().GetMethod(method, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic, Type.EmptyTypes);
            found?.CreateDelegate<Action>(behaviour)();
        }

        static void Destroy(Object obj, bool quiet = false)
        {
            GameObject o = obj as GameObject;
            // Only a GameObject is destroyed here, and a component passed to Object.Destroy is
            // dropped without effect, whereas Unity removes that component; no OnDestroy or
            // OnDisable is called, as Unity would.
            if(o == null)
                return;
            if(!quiet)
                Log("destroyed " + o.name);
            o.destroyed = true;
            o.components.ForEach(c => c.destroyed = true);
            objects.Remove(o);
            coroutines.RemoveAll(c => c.owner.gameObject == o);
        }

        static void Load(int index)
        {
            objects.ToList().ForEach(o => Destroy(o, true));
            destroyAt.Clear();
            sceneToLoad = -1;
            scene = index;
            builders[index]();
            Log("scene " + index + " loaded");
            objects.ToList().Where(o => o.activeSelf).ToList().ForEach(Awake);
        }
    }

    public static class Time
    {
        /// <summary>
        /// deltaTime is fixed at 0.02 s, the same as fixedDeltaTime, and time is frame × 0.02, so
        /// each frame runs FixedUpdate exactly once. In Unity, deltaTime follows the real frame
        /// rate, and a frame may run FixedUpdate several times or not at all.
        /// </summary>
        public static float deltaTime { get { return 0.02f; } }
        public static float fixedDeltaTime { get { return 0.02f; } }
        public static float time { get { return Engine.frame * 0.02f; } }
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal object wait;
        internal int frame;
        internal float time;
    }

    public sealed class WaitForSeconds
    {
        internal float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public static class Application
    {
        // The start ends the run after the frame
        public static void Quit()
        {
            Engine.quit = true;
            Engine.Log("quit");
        }
    }

    /// <summary>
    /// Kept for the whole run, across scene loads.
    /// </summary>
    public static class PlayerPrefs
    {
        internal static Dictionary<string, int> values = new Dictionary<string, int>();

        public static bool HasKey(string key)
        {
            return values.ContainsKey(key);
        }

        public static int GetInt(string key)
        {
            return values.TryGetValue(key, out int value) ? value : 0;
        }

        public static void SetInt(string key, int value)
        {
            values[key] = value;
            Engine.Log("saved " + key + " = " + value);
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex;
    }

    public static class SceneManager
    {
        // Takes effect at the end of the frame
        public static void LoadScene(int sceneBuildIndex)
        {
            Engine.sceneToLoad = sceneBuildIndex;
        }

        public static Scene GetActiveScene()
        {
            return new Scene { buildIndex = Engine.scene };
        }
    }
}
