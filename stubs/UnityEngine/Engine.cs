// Stand-in for the Unity engine: the frame loop that the engine owns, and its input, time and
// console. The host calls Engine.runFrame once a frame; nothing is drawn.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        public static List<GameObject> roots = new List<GameObject>();
        internal static List<IEnumerator> coroutines = new List<IEnumerator>();

        public static bool coroutineRunning
        {
            get { return coroutines.Count > 0; }
        }

        // Empties the scene and the input, so that a new scene starts clean.
        public static void reset()
        {
            roots.Clear();
            coroutines.Clear();
            Input.reset();
        }

        // One frame: Start once on each behaviour of an active object that has not started, then
        // Update on each, then one step of each running coroutine; the one-frame presses end.
        public static void runFrame()
        {
            List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
            collect(roots, behaviours);
            foreach (MonoBehaviour behaviour in behaviours)
            {
                if (!behaviour.started)
                {
                    behaviour.started = true;
                    call(behaviour, "Start");
                }
            }
            foreach (MonoBehaviour behaviour in behaviours)
            {
                call(behaviour, "Update");
            }
            foreach (IEnumerator routine in coroutines.ToArray())
            {
                if (!step(routine))
                {
                    coroutines.Remove(routine);
                }
            }
            Input.endFrame();
        }

        static void collect(List<GameObject> objects, List<MonoBehaviour> behaviours)
        {
            foreach (GameObject obj in objects)
            {
                if (obj.activeSelf)
                {
                    foreach (Component component in obj.components)
                    {
                        if (component is MonoBehaviour behaviour)
                        {
                            behaviours.Add(behaviour);
                        }
                    }
                    collect(obj.transform.children, behaviours);
                }
            }
        }

        // Start and Update are private methods of the scripts, found by name as the engine does.
        static void call(MonoBehaviour behaviour, string name)
        {
            MethodInfo method = behaviour.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (method != null)
            {
                try
                {
                    method.Invoke(behaviour, null);
                }
                catch (TargetInvocationException e)
                {
                    log(e.InnerException);
                }
            }
        }

        // An exception stops the coroutine and is written to the console.
        internal static bool step(IEnumerator routine)
        {
            try
            {
                return routine.MoveNext();
            }
            catch (Exception e)
            {
                log(e);
                return false;
            }
        }

        public static void log(Exception e)
        {
            Console.WriteLine(e.GetType().Name + ": " + e.Message);
        }
    }

    public static class Input
    {
        static Dictionary<string, float> axes = new Dictionary<string, float>();
        static HashSet<string> pressed = new HashSet<string>(), released = new HashSet<string>();

        public static float GetAxis(string axisName)
        {
            float value;
            return axes.TryGetValue(axisName, out value) ? value : 0;
        }

        public static float GetAxisRaw(string axisName)
        {
            return GetAxis(axisName);
        }

        public static bool GetButtonDown(string buttonName)
        {
            return pressed.Contains(buttonName);
        }

        public static bool GetButtonUp(string buttonName)
        {
            return released.Contains(buttonName);
        }

        // The host's side: what the player holds, presses and lets go of.
        public static void setAxis(string axisName, float value)
        {
            axes[axisName] = value;
        }

        public static void pressButton(string buttonName)
        {
            pressed.Add(buttonName);
        }

        public static void releaseButton(string buttonName)
        {
            released.Add(buttonName);
        }

        internal static void endFrame()
        {
            pressed.Clear();
            released.Clear();
        }

        internal static void reset()
        {
            axes.Clear();
            endFrame();
        }
    }

    public static class Time
    {
        public static float deltaTime
        {
            get { return 0.016f; }
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }
    }
}
