// Stand-in for the Unity engine: only the members the game calls, with the plain behaviour they
// need. No rendering, physics, audio or UI.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        public string name;
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            // No Awake or OnEnable runs here. Unity calls both on a new ScriptableObject; here
            // HostLoop.Load calls them only for the assets it is given.
            return Activator.CreateInstance<T>();
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();

        public bool activeSelf { get; private set; } = true;

        public void SetActive(bool value)
        {
            // Only sets the flag. Unity also calls OnEnable or OnDisable on the object's
            // components.
            activeSelf = value;
        }

        public T AddComponent<T>() where T : Component, new()
        {
            // No Awake or OnEnable runs here, unlike Unity's AddComponent on an active object.
            T component = new T();
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        public T GetComponent<T>()
        {
            foreach (Component component in components)
            {
                if (component is T found)
                {
                    return found;
                }
            }
            return default;
        }

        /// <summary>
        /// The stand-in has no hierarchy, so this searches the object's own components.
        /// </summary>
        public T GetComponentInChildren<T>()
        {
            return GetComponent<T>();
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal readonly List<Coroutine> coroutines = new List<Coroutine>();

        /// <summary>
        /// Runs the routine up to its first plain yield at once; the host steps it once a frame.
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Coroutine coroutine = new Coroutine(routine);
            if (coroutine.Step())
            {
                coroutines.Add(coroutine);
            }
            return coroutine;
        }

        public void StopCoroutine(Coroutine coroutine)
        {
            coroutines.Remove(coroutine);
        }

        public void StopAllCoroutines()
        {
            coroutines.Clear();
        }

        internal void StepCoroutines()
        {
            foreach (Coroutine coroutine in coroutines.ToArray())
            {
                if (coroutines.Contains(coroutine) && !coroutine.Step())
                {
                    coroutines.Remove(coroutine);
                }
            }
        }
    }

    public sealed class Coroutine
    {
        readonly Stack<IEnumerator> routines = new Stack<IEnumerator>();

        internal Coroutine(IEnumerator routine)
        {
            routines.Push(routine);
        }

        /// <summary>
        /// Runs to the next plain yield, running a yielded IEnumerator to its end first. False once
        /// the routine is done.
        /// </summary>
        internal bool Step()
        {
            while (routines.Count > 0)
            {
                IEnumerator top = routines.Peek();
                if (!top.MoveNext())
                {
                    routines.Pop();
                }
                else if (top.Current is IEnumerator inner)
                {
                    routines.Push(inner);
                }
                else
                {
                    return true;
                }
            }
            return false;
        }
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;
        public Rect rect = new Rect(0f, 0f, 1f, 1f);
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
    }

    public class ParticleSystem : Component
    {
        public int particleCount;

        public void Emit(EmitParams emitParams, int count)
        {
            // The count only grows here. In Unity particles die after their lifetime and
            // particleCount falls.
            particleCount += count;
        }

        public struct EmitParams
        {
            public Vector3 position;
            public Color startColor;
        }
    }

    public class Sprite : Object
    {
    }

    public record struct Rect(float x, float y, float width, float height);

    public record struct Vector3(float x, float y, float z);

    public record struct Vector3Int(int x, int y, int z);

    public record struct Vector2Int(int x, int y)
    {
        public static Vector2Int operator +(Vector2Int a, Vector2Int b)
        {
            return new Vector2Int(a.x + b.x, a.y + b.y);
        }
    }

    public record struct Color(float r, float g, float b, float a);

    public record struct GradientColorKey(Color color, float time);

    public class Gradient
    {
        public GradientColorKey[] colorKeys = { new GradientColorKey(new Color(1f, 1f, 1f, 1f), 1f) };

        /// <summary>
        /// Evaluates in the fixed mode: the colour of the first key at or after time.
        /// </summary>
        public Color Evaluate(float time)
        {
            foreach (GradientColorKey key in colorKeys)
            {
                if (key.time >= time)
                {
                    return key.color;
                }
            }
            return colorKeys[colorKeys.Length - 1].color;
        }
    }

    public static class Random
    {
        static readonly System.Random source = new System.Random();

        public static float value => (float)source.NextDouble();
    }

    public static class Screen
    {
        public static int width { get; set; } = 1920;
        public static int height { get; set; } = 1080;
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
    }

    public static class Input
    {
        public static bool GetButtonDown(string buttonName)
        {
            return HostLoop.buttonsDown.Contains(buttonName);
        }
    }

    public static class Application
    {
        public static void Quit()
        {
            HostLoop.quit = true;
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class CreateAssetMenuAttribute : Attribute
    {
        public string menuName { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        public RequireComponent(Type requiredComponent)
        {
        }
    }
}
