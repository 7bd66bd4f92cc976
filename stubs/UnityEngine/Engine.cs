// Stand-in for Unity's player loop and device services (not Unity itself). Engine is not Unity
// API: it is the host's side, which launches, takes the touch and runs the frames.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal static List<GameObject> Objects = new List<GameObject>();
        internal static List<MonoBehaviour> Behaviours = new List<MonoBehaviour>();
        internal static List<(Object target, float time)> Later = new List<(Object, float)>();
        internal static int Frame, Scene, NextScene;
        internal static bool Down, Up;
        static bool touch, touched;
        static Action<int> build;

        /// <summary>
        /// Forgets every object, as a new process would, and loads scene 0 with the builder that
        /// creates scene N's objects.
        /// </summary>
        public static void Launch(Action<int> builder, int? seed = null)
        {
            Objects.Clear();
            Behaviours.Clear();
            Later.Clear();
            Frame = 0;
            touch = touched = Down = Up = false;
            build = builder;
            Random.Source = seed == null ? new System.Random() : new System.Random(seed.Value);
            Load(0);
        }

        /// <summary>The touch, read as mouse button 0: down or up.</summary>
        public static void Touch(bool down)
        {
            touch = down;
        }

        /// <summary>One frame of 0.02 s.</summary>
        public static void RunFrame()
        {
            Frame++;
            foreach (MonoBehaviour behaviour in Behaviours.ToArray())
            {
                if (!behaviour.started && behaviour.gameObject.activeInHierarchy)
                {
                    behaviour.started = true;
                    Call(behaviour, "Start");
                }
            }
            CallAll("FixedUpdate");
            foreach (Rigidbody body in Objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components).OfType<Rigidbody>().Where(b => !b.isKinematic))
            {
                // Exactly one fixed step runs per frame here, whereas Unity runs a varying number
                // of fixed steps per rendered frame.
                body.velocity += Physics.gravity * Time.fixedDeltaTime;
                body.transform.position += body.velocity * Time.fixedDeltaTime;
            }
            Down = touch && !touched;
            Up = !touch && touched;
            touched = touch;
            CallAll("Update");
            foreach (MonoBehaviour behaviour in Behaviours.ToArray())
            {
                if (!behaviour.gameObject.activeInHierarchy)
                {
                    behaviour.routines.Clear();
                }
                foreach (var routine in behaviour.routines.ToArray())
                {
                    if (routine.frame < Frame && Time.time >= routine.wake && behaviour.routines.Remove(routine))
                    {
                        behaviour.StartCoroutine(routine.routine);
                    }
                }
            }
            CallAll("LateUpdate");
            foreach (var late in Later.Where(l => l.time <= Time.time).ToArray())
            {
                Later.Remove(late);
                Object.Destroy(late.target);
            }
            if (NextScene >= 0)
            {
                Load(NextScene);
            }
        }

        static void Load(int index)
        {
            NextScene = -1;
            foreach (GameObject root in Objects.Where(o => o.transform.parent == null && !o.keep).ToArray())
            {
                root.Remove();
            }
            Behaviours.RemoveAll(b => b.gameObject.destroyed);
            Scene = index;
            int first = Behaviours.Count;
            build(index);
            foreach (MonoBehaviour behaviour in Behaviours.Skip(first).ToArray())
            {
                Call(behaviour, "Awake");
            }
        }

        static void CallAll(string message)
        {
            foreach (MonoBehaviour behaviour in Behaviours.ToArray())
            {
                if (behaviour.started)
                {
                    Call(behaviour, message);
                }
            }
        }

        static void Call(MonoBehaviour behaviour, string message)
        {
            if (behaviour.gameObject.activeInHierarchy)
            {
                behaviour.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(behaviour, null);
            }
        }
    }

    public static class Time
    {
        /// <summary>
        /// Time moves only when RunFrame is called, by exactly 0.02 s, instead of following the
        /// clock as in Unity.
        /// </summary>
        public static float time => (float)(Engine.Frame * 0.02);
        public static float fixedTime => time;
        public static float fixedDeltaTime => 0.02f;
    }

    public static class Input
    {
        /// <summary>
        /// Only button 0 is ever reported; other buttons always give false.
        /// </summary>
        public static bool GetMouseButtonDown(int button) => button == 0 && Engine.Down;
        public static bool GetMouseButtonUp(int button) => button == 0 && Engine.Up;
    }

    /// <summary>Ints kept in a text file of key=value lines, read and written on each call.</summary>
    public static class PlayerPrefs
    {
        public static string Path = "PlayerPrefs.txt";

        static Dictionary<string, int> Read()
        {
            return File.Exists(Path) ? File.ReadAllLines(Path).Select(l => l.Split('=')).ToDictionary(p => p[0], p => int.Parse(p[1])) : new Dictionary<string, int>();
        }

        public static int GetInt(string key) => Read().GetValueOrDefault(key);

        public static void SetInt(string key, int value)
        {
            Dictionary<string, int> prefs = Read();
            prefs[key] = value;
            File.WriteAllLines(Path, prefs.Select(p => p.Key + "=" + p.Value));
        }
    }

    public static class Debug
    {
        /// <summary>Draws nothing: there is no scene view.</summary>
        public static void DrawLine(Vector3 start, Vector3 end, Color color)
        {
        }
    }

    /// <summary>A device stand-in: there is no motor.</summary>
    public static class Handheld
    {
        public static void Vibrate()
        {
            // Prints a line to the console instead of vibrating the device as Unity does.
            Console.WriteLine("Handheld.Vibrate");
        }
    }
}
