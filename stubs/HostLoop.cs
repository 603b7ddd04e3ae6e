// Stand-in for the Unity engine: the host's part, not a Unity class. It loads objects as a scene
// load does and runs frames.
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class HostLoop
    {
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly HashSet<string> buttonsDown = new HashSet<string>();

        /// <summary>
        /// Set by Application.Quit; the loop that runs frames ends on it.
        /// </summary>
        public static bool quit { get; internal set; }

        /// <summary>
        /// Replaces the running scene: each asset and each component of each object gets Awake,
        /// then OnEnable when enabled. Fields are set before this, as a scene's are.
        /// </summary>
        public static void Load(params Object[] objects)
        {
            behaviours.Clear();
            quit = false;
            foreach (Object loaded in objects)
            {
                IEnumerable<Object> parts = loaded is GameObject gameObject ? gameObject.components : new[] { loaded };
                foreach (Object part in parts)
                {
                    Call(part, "Awake");
                    if (!(part is Behaviour behaviour) || behaviour.enabled)
                    {
                        Call(part, "OnEnable");
                    }
                    if (part is MonoBehaviour monoBehaviour)
                    {
                        behaviours.Add(monoBehaviour);
                    }
                }
            }
        }

        /// <summary>
        /// One frame: Update on enabled behaviours of active objects, then their coroutines step.
        /// The buttons are down for this frame only.
        /// </summary>
        public static void RunFrame(float deltaTime, params string[] buttons)
        {
            Time.deltaTime = deltaTime;
            buttonsDown.UnionWith(buttons);
            foreach (MonoBehaviour behaviour in behaviours.ToArray())
            {
                if (behaviour.enabled && behaviour.gameObject.activeSelf)
                {
                    Call(behaviour, "Update");
                }
            }
            foreach (MonoBehaviour behaviour in behaviours.ToArray())
            {
                if (behaviour.gameObject.activeSelf)
                {
                    behaviour.StepCoroutines();
                }
            }
            buttonsDown.Clear();
        }

        static void Call(Object target, string message)
        {
            MethodInfo method = target.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            method?.Invoke(target, null);
        }
    }
}
