// Stand-in for the Unity engine: the frame loop, messages, Invoke, Destroy, scenes, time, input and logging.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<(float due, Object obj)> destroys = new List<(float, Object)>();
        static readonly List<(float due, Object owner, Action act)> timers = new List<(float, Object, Action)>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly HashSet<Component> started = new HashSet<Component>();
        static float fixedTime;
        internal static string sceneName, pendingScene;
        internal static bool loading, inFrame;
        public static bool quit;

        public static void Register(string name, Action build) => scenes[name] = build;

        public static void Prefab(GameObject go) => go.prefab = true;

        internal static List<GameObject> Live() => objects.Where(g => g.inScene && g.activeInHierarchy).ToList();

        static List<MonoBehaviour> Behaviours() => Live().SelectMany(g => g.components.OfType<MonoBehaviour>()).Where(b => b.enabled).ToList();

        internal static void Send(Component c, string message, params object[] args)
        {
            MethodInfo m = c.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (m != null && !c.destroyed)
            {
                m.Invoke(c, BindingFlags.DoNotWrapExceptions, null, args, null);
            }
        }

        internal static void SendAll(GameObject go, string message, params object[] args)
        {
            foreach (var b in go.components.OfType<MonoBehaviour>().ToList())
            {
                Send(b, message, args);
            }
        }

        internal static void Schedule(float delay, Object owner, Action act) => timers.Add((Time.time + delay, owner, act));

        public static void Frame()
        {
            inFrame = true;
            Input.Next();
            // Each frame advances timeScale/60 seconds instead of Unity's measured real time. At
            // timeScale 1 that is about 0.0167 s, so the 0.02 fixed step runs on about five of
            // every six frames.
            float dt = Time.timeScale / 60f;
            Time.time += dt;
            for (fixedTime += dt; fixedTime >= 0.02f; fixedTime -= 0.02f)
            {
                Time.deltaTime = 0.02f;
                Behaviours().ForEach(b => Send(b, "FixedUpdate"));
                Physics.Step();
            }
            Time.deltaTime = dt;
            foreach (var b in Behaviours())
            {
                if (started.Add(b))
                {
                    Send(b, "Start");
                }
                Send(b, "Update");
            }
            foreach (var t in timers.Where(t => t.due <= Time.time).ToList())
            {
                timers.Remove(t);
                if (!t.owner.destroyed)
                {
                    t.act();
                }
            }
            foreach (var d in destroys.Where(d => d.due <= Time.time).ToList())
            {
                destroys.Remove(d);
                Remove(d.obj);
            }
            inFrame = false;
            if (pendingScene != null)
            {
                Load();
            }
        }

        /// <summary>
        /// Destroying sends no OnDisable or OnDestroy here, which Unity would call.
        /// </summary>
        static void Remove(Object obj)
        {
            if (obj is Component c)
            {
                c.destroyed = true;
                c.gameObject.components.Remove(c);
                return;
            }
            foreach (var g in objects.Where(g => g.IsUnder((GameObject)obj)).ToList())
            {
                g.destroyed = true;
                g.components.ForEach(k => k.destroyed = true);
                objects.Remove(g);
            }
        }

        internal static void Load()
        {
            objects.Where(g => g.transform.parent == null).ToList().ForEach(Remove);
            timers.Clear();
            destroys.Clear();
            started.Clear();
            sceneName = pendingScene;
            pendingScene = null;
            loading = true;
            scenes[sceneName]();
            loading = false;
            foreach (var b in Live().SelectMany(g => g.components.OfType<MonoBehaviour>()))
            {
                Send(b, "Awake");
            }
        }

        internal static void Remap(object target, Dictionary<Object, Object> map)
        {
            for (Type t = target.GetType(); t != typeof(object); t = t.BaseType)
            {
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    f.SetValue(target, Copy(f.GetValue(target), map));
                }
            }
        }

        static object Copy(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o)
            {
                return map.TryGetValue(o, out var copy) ? copy : o;
            }
            if (value is Array array)
            {
                array = (Array)array.Clone();
                for (int i = 0; i < array.Length; i++)
                {
                    array.SetValue(Copy(array.GetValue(i), map), i);
                }
                return array;
            }
            Type type = value?.GetType();
            if (type != null && type.IsClass && type.IsDefined(typeof(SerializableAttribute), false) && type.Assembly != typeof(object).Assembly)
            {
                object copy = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(value, null);
                Remap(copy, map);
                return copy;
            }
            return value;
        }
    }

    public static class Time
    {
        public static float deltaTime, time, timeScale = 1;
    }

    public enum KeyCode
    {
        Space, Escape, A, D, J, L, R
    }

    public static class Input
    {
        static readonly List<(KeyCode key, bool down)> pending = new List<(KeyCode, bool)>(), now = new List<(KeyCode, bool)>();

        public static void SetKey(KeyCode key, bool down) => pending.Add((key, down));

        internal static void Next()
        {
            now.Clear();
            now.AddRange(pending);
            pending.Clear();
        }

        public static bool GetKeyDown(KeyCode key) => now.Contains((key, true));

        /// <summary>
        /// Only Horizontal is known here, read as a key-up of A or D. Unity reads buttons from its
        /// input settings.
        /// </summary>
        public static bool GetButtonUp(string buttonName) => buttonName == "Horizontal" && (now.Contains((KeyCode.A, false)) || now.Contains((KeyCode.D, false)));
    }

    public static class Application
    {
        public static void Quit() => Engine.quit = true;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene() => new Scene { name = Engine.sceneName };

        public static void LoadScene(string sceneName)
        {
            Engine.pendingScene = sceneName;
            // Outside a frame this stub builds the scene at once, whereas Unity completes
            // LoadScene only in the next frame.
            if (!Engine.inFrame)
            {
                Engine.Load();
            }
        }
    }
}
