// Engine stand-in (UnityEngine API, headless): time, input, screen, application, logging, and Host, which runs the frames.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// A fixed 30 frames a second; time and realtimeSinceStartup count the frames run.
    /// </summary>
    public static class Time
    {
        internal static int frameCount;

        public static float deltaTime
        {
            get { return 1f / 30f; }
        }

        public static float realtimeSinceStartup
        {
            get { return frameCount * deltaTime; }
        }
    }

    public enum KeyCode
    {
        A,
        B,
        C,
        D,
        E,
        F,
        G,
        H,
        I,
        J,
        K,
        L,
        M,
        N,
        O,
        P,
        Q,
        R,
        S,
        T,
        U,
        V,
        W,
        X,
        Y,
        Z
    }

    /// <summary>
    /// What the host fed in for this frame; mousePosition has its origin bottom-left.
    /// </summary>
    public static class Input
    {
        internal static bool mouseDown;
        internal static HashSet<KeyCode> keysUp = new HashSet<KeyCode>();

        public static Vector3 mousePosition { get; internal set; }

        public static bool GetMouseButton(int button)
        {
            return button == 0 && mouseDown;
        }

        public static bool GetKeyUp(KeyCode key)
        {
            return keysUp.Contains(key);
        }
    }

    public static class Screen
    {
        public static int width
        {
            get { return 1024; }
        }

        public static int height
        {
            get { return 768; }
        }
    }

    public enum RuntimePlatform
    {
        WindowsPlayer,
        IPhonePlayer,
        LinuxPlayer
    }

    /// <summary>
    /// A Linux player run from the editor; pages and browser calls are printed.
    /// </summary>
    public static class Application
    {
        public static RuntimePlatform platform
        {
            get { return RuntimePlatform.LinuxPlayer; }
        }

        public static bool isEditor
        {
            get { return true; }
        }

        public static bool isWebPlayer
        {
            get { return false; }
        }

        public static void OpenURL(string url)
        {
            Console.Out.WriteLine("OpenURL: " + url);
        }

        public static void ExternalCall(string functionName, params object[] args)
        {
            Console.Out.WriteLine("ExternalCall: " + functionName + "(" + string.Join(", ", args) + ")");
        }

        public static void ExternalEval(string script)
        {
            Console.Out.WriteLine("ExternalEval: " + script);
        }
    }

    /// <summary>
    /// One line each on standard output.
    /// </summary>
    public static class Debug
    {
        public static bool isDebugBuild
        {
            get { return true; }
        }

        public static void Log(object message)
        {
            Console.Out.WriteLine(message);
        }

        public static void LogWarning(object message)
        {
            Console.Out.WriteLine("Warning: " + message);
        }

        public static void LogError(object message)
        {
            Console.Out.WriteLine("Error: " + message);
        }

        public static void LogException(Exception exception)
        {
            Console.Out.WriteLine("Error: " + exception.GetType().Name + ": " + exception.Message);
        }
    }

    public class Coroutine
    {
    }

    public class WWW
    {
    }

    /// <summary>
    /// Not an engine API: the part the host program drives. It keeps the scene, runs frames as
    /// the engine does, and feeds in clicks and keys.
    /// </summary>
    public static class Host
    {
        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<MonoBehaviour> pending = new List<MonoBehaviour>();
        internal static List<GameObject> destroyQueue = new List<GameObject>();

        private static Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        private static bool click;
        private static Vector2 clickPoint;

        /// <summary>
        /// Forgets the scene, resources, time, input and GUI state, and seeds Random.
        /// </summary>
        public static void Reset(int seed)
        {
            objects.Clear();
            pending.Clear();
            destroyQueue.Clear();
            Resources.assets.Clear();
            RenderTexture.active = null;
            Time.frameCount = 0;
            Input.mousePosition = Vector3.zero;
            Input.mouseDown = false;
            Input.keysUp.Clear();
            click = false;
            GUI.reset();
            Random.seed = seed;
        }

        /// <summary>
        /// One frame: Awake then Start on new behaviours, Update, OnGUI, removal of destroyed
        /// objects, then time moves on and this frame's click and keys are cleared.
        /// </summary>
        public static void Frame()
        {
            startPending();
            foreach (MonoBehaviour behaviour in running())
            {
                if (isRunning(behaviour))
                {
                    call(behaviour, "Update");
                }
            }
            GUI.beginFrame(click, clickPoint);
            foreach (MonoBehaviour behaviour in running())
            {
                if (isRunning(behaviour))
                {
                    call(behaviour, "OnGUI");
                }
            }
            GUI.hasClick = false;
            removeDestroyed();
            Time.frameCount++;
            click = false;
            Input.mouseDown = false;
            Input.keysUp.Clear();
        }

        /// <summary>
        /// OnApplicationQuit on every behaviour in the scene.
        /// </summary>
        public static void Quit()
        {
            foreach (GameObject gameObject in objects.ToArray())
            {
                foreach (Component component in gameObject.components.ToArray())
                {
                    if (component is MonoBehaviour)
                    {
                        call((MonoBehaviour)component, "OnApplicationQuit");
                    }
                }
            }
        }

        /// <summary>
        /// A click for the next frame at x, y from the top-left: mouse button 0 is down and GUI
        /// buttons there are pressed.
        /// </summary>
        public static void Click(float x, float y)
        {
            MoveMouse(x, y);
            click = true;
            clickPoint = new Vector2(x, y);
            Input.mouseDown = true;
        }

        /// <summary>
        /// x, y from the top-left.
        /// </summary>
        public static void MoveMouse(float x, float y)
        {
            Input.mousePosition = new Vector3(x, Screen.height - y, 0);
        }

        /// <summary>
        /// GetKeyUp of the key is true during the next frame.
        /// </summary>
        public static void ReleaseKey(KeyCode key)
        {
            Input.keysUp.Add(key);
        }

        /// <summary>
        /// Awake on each new behaviour that can run, then Start on them. Ones on inactive objects
        /// or disabled wait; ones that left the scene are dropped.
        /// </summary>
        private static void startPending()
        {
            List<MonoBehaviour> ready = new List<MonoBehaviour>();
            foreach (MonoBehaviour behaviour in pending.ToArray())
            {
                if (behaviour.destroyed || !behaviour.gameObject.inScene || behaviour.gameObject.destroyed)
                {
                    pending.Remove(behaviour);
                }
                else if (behaviour.gameObject.active && behaviour.enabled)
                {
                    pending.Remove(behaviour);
                    ready.Add(behaviour);
                }
            }
            foreach (MonoBehaviour behaviour in ready)
            {
                if (!behaviour.awoken && canRun(behaviour))
                {
                    behaviour.awoken = true;
                    call(behaviour, "Awake");
                }
            }
            foreach (MonoBehaviour behaviour in ready)
            {
                if (behaviour.awoken && canRun(behaviour))
                {
                    behaviour.started = true;
                    call(behaviour, "Start");
                }
                else if (!behaviour.destroyed)
                {
                    pending.Add(behaviour);
                }
            }
        }

        private static List<MonoBehaviour> running()
        {
            List<MonoBehaviour> found = new List<MonoBehaviour>();
            foreach (GameObject gameObject in objects)
            {
                foreach (Component component in gameObject.components)
                {
                    if (component is MonoBehaviour && ((MonoBehaviour)component).started)
                    {
                        found.Add((MonoBehaviour)component);
                    }
                }
            }
            return found;
        }

        private static bool canRun(MonoBehaviour behaviour)
        {
            GameObject gameObject = behaviour.gameObject;
            return !behaviour.destroyed && gameObject.inScene && !gameObject.destroyed && gameObject.active && behaviour.enabled;
        }

        private static bool isRunning(MonoBehaviour behaviour)
        {
            return behaviour.started && canRun(behaviour);
        }

        /// <summary>
        /// Takes each destroyed object out of its parent and the scene, with its descendants.
        /// </summary>
        private static void removeDestroyed()
        {
            foreach (GameObject gameObject in destroyQueue.ToArray())
            {
                Transform parent = gameObject.transform.parentTransform;
                if (parent != null)
                {
                    parent.children.Remove(gameObject.transform);
                    gameObject.transform.parentTransform = null;
                }
                gameObject.leaveScene();
            }
            destroyQueue.Clear();
        }

        /// <summary>
        /// Calls the parameterless method of that name, public or not, declared nearest the
        /// behaviour's own type; an exception is logged and the frame goes on.
        /// </summary>
        private static void call(MonoBehaviour behaviour, string methodName)
        {
            MethodInfo method = find(behaviour.GetType(), methodName);
            if (method == null)
            {
                return;
            }
            try
            {
                method.Invoke(behaviour, null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
            }
        }

        private static MethodInfo find(Type type, string methodName)
        {
            MethodInfo method;
            if (methods.TryGetValue((type, methodName), out method))
            {
                return method;
            }
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = type; t != null && method == null; t = t == typeof(MonoBehaviour) ? null : t.BaseType)
            {
                method = t.GetMethod(methodName, flags, null, Type.EmptyTypes, null);
            }
            methods[(type, methodName)] = method;
            return method;
        }
    }
}
