// Unity engine stand-in: the player loop that the scene host drives. OnEnable when a component is
// added; Start before its first Update; each frame Update on every component, then the coroutines,
// then OnGUI; at quit OnDisable, then OnDestroy. An exception in a message is printed and the frame
// goes on.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Player
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Component> components = new List<Component>();
        static readonly HashSet<Component> started = new HashSet<Component>();
        static readonly List<IEnumerator> coroutines = new List<IEnumerator>();

        /// <summary>Empties the scene and sets the screen, input and GUI back to their start.</summary>
        public static void Reset()
        {
            objects.Clear();
            components.Clear();
            started.Clear();
            coroutines.Clear();
            Camera.mainCamera = null;
            Screen.width = 480;
            Screen.height = 800;
            Input.mousePosition = new Vector3(0f, 0f, 0f);
            Input.mouseButton0 = false;
            GUI.lastFrame = new List<GuiCall>();
        }

        public static void Frame(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            // The smoothed step is set to this frame's step, with none of the smoothing over
            // earlier frames that Unity's smoothDeltaTime has.
            Time.smoothDeltaTime = deltaTime;
            Component[] current = components.ToArray();
            IEnumerator[] waiting = coroutines.ToArray();
            foreach (Component component in current)
            {
                if (started.Add(component))
                    Send(component, "Start");
            }
            foreach (Component component in current)
                Send(component, "Update");
            foreach (IEnumerator routine in waiting)
            {
                WWW download = routine.Current as WWW;
                if ((download == null || download.isDone) && !Step(routine))
                    coroutines.Remove(routine);
            }
            GUI.BeginFrame();
            foreach (Component component in current)
            {
                GUI.matrix = Matrix4x4.identity;
                GUI.color = Color.white;
                Send(component, "OnGUI");
            }
            GUI.EndFrame();
            Input.EndFrame();
        }

        public static void Quit()
        {
            foreach (Component component in components.ToArray())
                Send(component, "OnDisable");
            foreach (Component component in components.ToArray())
                Send(component, "OnDestroy");
        }

        internal static void Added(Component component)
        {
            components.Add(component);
            Send(component, "OnEnable");
        }

        internal static void StartCoroutine(IEnumerator routine)
        {
            if (Step(routine))
                coroutines.Add(routine);
        }

        static bool Step(IEnumerator routine)
        {
            try
            {
                return routine.MoveNext();
            }
            catch (Exception e)
            {
                Debug.Log(e);
                return false;
            }
        }

        static void Send(Component component, string message)
        {
            for (Type type = component.GetType(); type != typeof(Component); type = type.BaseType)
            {
                MethodInfo method = type.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                if (method == null)
                    continue;
                try
                {
                    method.Invoke(component, null);
                }
                catch (TargetInvocationException e)
                {
                    Debug.Log(e.InnerException);
                }
                return;
            }
        }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float smoothDeltaTime { get; internal set; }
    }

    /// <summary>The screen's size, set by the host.</summary>
    public static class Screen
    {
        /// <summary>
        /// These have setters so the host can size the screen; in Unity, Screen.width and
        /// Screen.height are read-only.
        /// </summary>
        public static int width { get; set; }
        public static int height { get; set; }
    }

    public enum KeyCode
    {
        F1 = 282
    }

    /// <summary>The mouse and keys, fed by the host.</summary>
    public static class Input
    {
        static readonly HashSet<KeyCode> released = new HashSet<KeyCode>();

        /// <summary>With Unity's origin, the bottom left of the screen.</summary>
        public static Vector3 mousePosition { get; set; }

        public static bool mouseButton0 { get; set; }

        public static bool GetMouseButton(int button)
        {
            // Only button 0 can read as held; buttons 1 and 2 always give false here, unlike
            // Unity, which reports them as well.
            return button == 0 && mouseButton0;
        }

        public static bool GetKeyUp(KeyCode key)
        {
            return released.Contains(key);
        }

        /// <summary>The key comes up during the next frame.</summary>
        public static void ReleaseKey(KeyCode key)
        {
            released.Add(key);
        }

        internal static void EndFrame()
        {
            released.Clear();
        }
    }
}
