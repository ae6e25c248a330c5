// Stand-in for the Unity engine: its player loop. Unity is not here; this plays its part for the
// scripts: scenes, the script lifecycle, simulated frames and time, coroutines and Invoke. The screen
// and speakers are the console: Engine.Print writes one line for each change a player would see or
// hear.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        /// <summary>Where the lines a player would see or hear go.</summary>
        public static Action<string> Output = Console.WriteLine;
        /// <summary>The scene builders, by scene name; the start registers them.</summary>
        public static readonly Dictionary<string, Action> Scenes = new Dictionary<string, Action>();
        public static bool HasQuit { get; internal set; }
        public static long FrameCount { get; private set; }
        internal static double Now => FrameCount / 60.0;

        internal static readonly List<GameObject> Objects = new List<GameObject>();
        static readonly List<Routine> routines = new List<Routine>();
        static readonly List<(MonoBehaviour owner, string method, double at)> invokes = new List<(MonoBehaviour, string, double)>();
        static readonly List<MonoBehaviour> notStarted = new List<MonoBehaviour>();
        static string pendingScene;
        static AsyncOperation pendingOperation;
        static bool muted;

        class Routine { public MonoBehaviour Owner; public IEnumerator Body; public long Frame; public double At; }

        public static void Print(string who, string what)
        {
            if (!muted) Output(who + ": " + what);
        }

        /// <summary>Clears everything, as a new run of the game would start.</summary>
        public static void Reset()
        {
            foreach (var go in Objects.ToList()) go.Kill();
            Objects.Clear(); routines.Clear(); invokes.Clear(); notStarted.Clear(); Scenes.Clear();
            FrameCount = 0; HasQuit = false; pendingScene = null; pendingOperation = null;
            Input.Clear(); EventSystems.EventSystem.Clear(); Resources.Clear(); PlayerPrefs.Clear();
            Screen.Clear(); Cursor.Clear(); Random.InitState(Environment.TickCount);
            foreach (var type in AppDomain.CurrentDomain.GetAssemblies().SelectMany(SafeTypes).Where(t => t.IsSubclassOf(typeof(MonoBehaviour))))
                foreach (var field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!field.IsInitOnly && !field.IsLiteral) field.SetValue(null, null);
        }

        static IEnumerable<Type> SafeTypes(Assembly assembly)
        {
            try { return assembly.GetTypes(); } catch (ReflectionTypeLoadException e) { return e.Types.Where(t => t != null); }
        }

        /// <summary>Unloads the current scene (all but DontDestroyOnLoad objects), builds the named
        /// one, then calls Awake and OnEnable on every script, then Start.</summary>
        public static void LoadScene(string name)
        {
            foreach (var go in Objects.Where(o => !o.Persistent && o.transform.parent == null).ToList()) go.Kill();
            muted = true;
            int first = Objects.Count;
            try { Scenes[name](); } finally { muted = false; }
            Print("SceneManager", "loaded " + name);
            var built = Objects.Skip(first).ToList();
            foreach (var canvas in built.SelectMany(o => o.Components).OfType<Canvas>().Where(c => c.enabled)) Print(canvas.name, "shown");
            Wake(built);
        }

        internal static void Wake(List<GameObject> built)
        {
            foreach (var behaviour in built.SelectMany(o => o.Components).OfType<MonoBehaviour>().ToList())
            {
                Call(behaviour, "Awake");
                Call(behaviour, "OnEnable");
                notStarted.Add(behaviour);
            }
            foreach (var source in built.SelectMany(o => o.Components).OfType<AudioSource>())
                if (source.playOnAwake && source.clip != null) source.Play();
            StartPending();
        }

        static void StartPending()
        {
            var starting = notStarted.ToList();
            notStarted.Clear();
            foreach (var behaviour in starting) if (behaviour.gameObject.Alive) Call(behaviour, "Start");
        }

        /// <summary>One frame: Start where due, Update on enabled scripts of active objects, then
        /// coroutines and Invokes; a requested scene switch happens at its end.</summary>
        public static void Frame()
        {
            EventSystems.EventSystem.BeginFrame();
            StartPending();
            foreach (var behaviour in Objects.ToList().Where(o => o.activeInHierarchy).SelectMany(o => o.Components).OfType<MonoBehaviour>().ToList())
                if (behaviour.enabled && behaviour.gameObject.Alive) Call(behaviour, "Update");
            foreach (var routine in routines.ToList())
                if (routines.Contains(routine) && routine.Frame <= FrameCount && routine.At <= Now + 1e-9) Step(routine);
            foreach (var due in invokes.Where(i => i.at <= Now + 1e-9).ToList())
            {
                invokes.Remove(due);
                if (due.owner.gameObject.Alive) Call(due.owner, due.method);
            }
            Input.EndFrame();
            FrameCount++;
            if (pendingScene != null)
            {
                string name = pendingScene;
                pendingScene = null;
                LoadScene(name);
                pendingOperation.isDone = true;
            }
        }

        /// <summary>Runs that many seconds of frames at full speed, but a frame waits, at most its real
        /// length, for the requests in flight, as they would have that time at the real frame rate.</summary>
        public static void RunSeconds(double seconds)
        {
            for (long frames = (long)Math.Round(seconds * 60); frames > 0 && !HasQuit; frames--)
            {
                System.Threading.SpinWait.SpinUntil(() => WWW.InFlight == 0, 17);
                Frame();
            }
        }

        internal static void RequestScene(string name, AsyncOperation operation)
        {
            pendingScene = name;
            pendingOperation = operation;
        }

        /// <summary>Calls a script's parameterless method by name, private ones included.</summary>
        public static void Call(MonoBehaviour behaviour, string name)
        {
            var method = behaviour.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            if (method != null) Guard(() => method.Invoke(behaviour, null));
        }

        /// <summary>Runs a script's code; an exception is printed, as Unity logs it, and the game goes on.</summary>
        public static void Guard(Action action)
        {
            try { action(); }
            catch (Exception e)
            {
                while (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
                Output("Exception: " + e.GetType().Name + ": " + e.Message);
            }
        }

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator body)
        {
            var routine = new Routine { Owner = owner, Body = body };
            routines.Add(routine);
            Step(routine);
            return new Coroutine();
        }

        static void Step(Routine routine)
        {
            bool more = false;
            Guard(() => more = routine.Body.MoveNext());
            if (!more || !routine.Owner.gameObject.Alive) { routines.Remove(routine); return; }
            routine.Frame = FrameCount + 1;
            routine.At = routine.Body.Current is WaitForSeconds wait ? Now + wait.Seconds : 0;
        }

        internal static void Invoke(MonoBehaviour owner, string method, float delay)
        {
            invokes.Add((owner, method, Now + delay));
        }

        internal static void Forget(GameObject go)
        {
            routines.RemoveAll(r => r.Owner.gameObject == go);
            invokes.RemoveAll(i => i.owner.gameObject == go);
            notStarted.RemoveAll(b => b.gameObject == go);
        }
    }
}
