// Stand-in for the Unity engine's core loop: the simulated clock, messages found by name (Awake,
// OnEnable, Start, FixedUpdate, Update, OnDisable, OnGUI), Invoke and InvokeRepeating, coroutines,
// deferred Destroy and scene loading, and Instantiate's deep copy. The player (stubs/Player) drives it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        public const float FrameTime = 1f / 60f, FixedTime = 0.02f;
        const double Epsilon = 1e-5;

        class Invocation { public MonoBehaviour owner; public string method; public double due; public float rate; }
        class Routine { public MonoBehaviour owner; public IEnumerator body; public double due; }

        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<Invocation> invocations = new List<Invocation>();
        static readonly List<Routine> routines = new List<Routine>();
        static readonly List<(Object target, double due)> doomed = new List<(Object, double)>();
        static readonly List<(Action action, double due)> callbacks = new List<(Action, double)>();
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        static long frames, fixedSteps;
        static string pendingScene;
        static int suspended;

        public static TextWriter Out = Console.Out;
        /// <summary>The builder of a scene by its name; null when the table has no such scene.</summary>
        public static Func<string, Action> SceneTable = name => null;
        public static string SceneName { get; private set; }
        public static bool quitRequested;
        internal static float deltaTime = FrameTime;
        internal static float time => (float)Now;
        /// <summary>
        /// The clock moves exactly one sixtieth of a second each frame, whatever the real time
        /// taken, where Unity's frame times vary. Frame 3 is at 0.05 s, and with FixedTime at 0.02
        /// it has seen two FixedUpdate steps.
        /// </summary>
        static double Now => frames / 60.0;
        /// <summary>The text that GUI.TextArea drew last.</summary>
        public static string GuiText { get; internal set; }
        public static IEnumerable<GameObject> SceneObjects => objects.Where(o => o.InScene).ToList();

        public static void Reset()
        {
            foreach (var o in objects.ToList()) Kill(o, false);
            objects.Clear(); behaviours.Clear(); invocations.Clear(); routines.Clear(); doomed.Clear(); callbacks.Clear();
            frames = fixedSteps = 0;
            deltaTime = FrameTime;
            pendingScene = SceneName = GuiText = null;
            quitRequested = false;
            Application.ClearLogListeners();
            PlayerPrefs.Load();
        }

        internal static void Print(string line) => Out.WriteLine(line);

        internal static void Register(GameObject go) => objects.Add(go);

        internal static void Register(Component component)
        {
            if (component is MonoBehaviour b) behaviours.Add(b);
            if (suspended == 0) Activate(component.gameObject);
        }

        static bool Live(MonoBehaviour b) => !b.destroyed && b.gameObject.InScene && b.gameObject.activeInHierarchy && b.enabled;

        internal static IEnumerable<MonoBehaviour> LiveBehaviours(GameObject root) =>
            behaviours.Where(b => Live(b) && IsUnder(b.gameObject, root));

        static bool IsUnder(GameObject go, GameObject root)
        {
            for (Transform t = go.transform; t != null; t = t.parent)
                if (t.gameObject == root) return true;
            return false;
        }

        internal static void ActivationChanged(GameObject root, List<MonoBehaviour> before)
        {
            if (suspended > 0) return;
            var after = LiveBehaviours(root).ToList();
            foreach (var b in before.Except(after)) Send(b, "OnDisable");
            routines.RemoveAll(r => !r.owner.gameObject.activeInHierarchy && IsUnder(r.owner.gameObject, root));
            foreach (var b in after.Except(before)) Enable(b);
        }

        static void Enable(MonoBehaviour b)
        {
            if (!b.awoken) { b.awoken = true; Send(b, "Awake"); }
            Send(b, "OnEnable");
        }

        /// <summary>Wakes what a finished build or copy holds: Awake and OnEnable in the order added.</summary>
        internal static void Activate(GameObject root)
        {
            foreach (var b in LiveBehaviours(root).ToList()) if (!b.awoken) Enable(b);
        }

        internal static void Suspend(bool on) => suspended += on ? 1 : -1;

        static MethodInfo Message(Type type, string name)
        {
            if (messages.TryGetValue((type, name), out var found)) return found;
            for (Type t = type; t != null && found == null; t = t.BaseType)
                found = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
            return messages[(type, name)] = found;
        }

        static void Send(MonoBehaviour b, string name)
        {
            var method = Message(b.GetType(), name);
            // The return value is dropped, so a Start or other message written as an IEnumerator
            // never runs its body, where Unity runs an IEnumerator Start as a coroutine.
            if (method != null) Guard(() => method.Invoke(b, null));
        }

        /// <summary>Runs game code; an exception is printed and the loop goes on, as in Unity.</summary>
        public static void Guard(Action action)
        {
            try { action(); }
            catch (Exception e)
            {
                while (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
                string at = e.StackTrace?.Split('\n').FirstOrDefault()?.Trim() ?? "";
                Application.Log(e.GetType().Name + ": " + e.Message + " " + at, LogType.Exception);
            }
        }

        internal static void AddInvoke(MonoBehaviour owner, string method, float delay, float rate)
        {
            if (Message(owner.GetType(), method) == null)
                Application.Log("Trying to Invoke method: " + owner.GetType().Name + "." + method + " couldn't be called.", LogType.Error);
            else
                invocations.Add(new Invocation { owner = owner, method = method, due = Now + delay, rate = rate });
        }

        internal static bool IsInvoking(MonoBehaviour owner, string method) => invocations.Any(i => i.owner == owner && i.method == method);

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator body)
        {
            if (!owner.gameObject.activeInHierarchy)
            {
                Application.Log("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!", LogType.Error);
                return null;
            }
            var routine = new Routine { owner = owner, body = body };
            if (Step(routine)) routines.Add(routine);
            return new Coroutine();
        }

        static bool Step(Routine routine)
        {
            bool more = false;
            Guard(() => more = routine.body.MoveNext());
            // Only WaitForSeconds delays a routine. Any other yielded value, a nested coroutine or
            // IEnumerator included, resumes it next frame, where Unity waits for a nested
            // coroutine to finish.
            if (more) routine.due = Now + Math.Max((routine.body.Current as WaitForSeconds)?.seconds ?? 0f, 1e-9f);
            return more;
        }

        /// <summary>Runs an action of a stand-in service (an ad's result) in a later frame.</summary>
        public static void Later(Action action, float delay) => callbacks.Add((action, Now + Math.Max(delay, 1e-9)));

        internal static void Destroy(Object target, float delay)
        {
            if (!(target is null)) doomed.Add((target, Now + delay));
        }

        internal static void RequestScene(string name) => pendingScene ??= name;

        public static void RunPendingStarts()
        {
            foreach (var b in behaviours.ToList())
                if (!b.started && Live(b)) { b.started = true; Send(b, "Start"); }
        }

        static void Broadcast(string message)
        {
            foreach (var b in behaviours.ToList())
                if (b.started && Live(b)) Send(b, message);
        }

        public static void Frame()
        {
            frames++;
            RunPendingStarts();
            deltaTime = FixedTime;
            while ((fixedSteps + 1) * FixedTime <= Now + Epsilon) { fixedSteps++; Broadcast("FixedUpdate"); }
            deltaTime = FrameTime;
            // LateUpdate is never sent here, unlike Unity, which sends it to live behaviours after
            // Update.
            Broadcast("Update");
            RunInvocations();
            foreach (var routine in routines.ToList())
                if (routines.Contains(routine) && routine.due <= Now + Epsilon && !routine.owner.destroyed)
                    if (!Step(routine)) routines.Remove(routine);
            foreach (var callback in callbacks.Where(c => c.due <= Now + Epsilon).ToList())
            {
                callbacks.Remove(callback);
                Guard(callback.action);
            }
            Broadcast("OnGUI");
            EndOfFrame();
        }

        static void RunInvocations()
        {
            while (true)
            {
                invocations.RemoveAll(i => i.owner.destroyed);
                var next = invocations.Where(i => i.due <= Now + Epsilon).OrderBy(i => i.due).FirstOrDefault();
                if (next == null) return;
                if (next.rate > 0f) next.due += next.rate; else invocations.Remove(next);
                Send(next.owner, next.method);
            }
        }

        static void EndOfFrame()
        {
            foreach (var d in doomed.Where(d => d.due <= Now + Epsilon).ToList())
            {
                doomed.Remove(d);
                if (d.target is GameObject go) Kill(go, true);
                else if (d.target is Component c && !c.destroyed) KillComponent(c, true);
            }
            if (pendingScene == null) return;
            string name = pendingScene;
            pendingScene = null;
            LoadScene(name);
        }

        /// <summary>Replaces the running scene with the named one from the scene table.</summary>
        public static void LoadScene(string name)
        {
            Action build = SceneTable(name);
            if (build == null)
            {
                Application.Log("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings", LogType.Error);
                return;
            }
            foreach (var o in objects.Where(o => o.transform.parent == null).ToList()) Kill(o, true);
            SceneName = name;
            Suspend(true);
            try { build(); }
            finally { Suspend(false); }
            foreach (var root in objects.Where(o => o.transform.parent == null).ToList()) Activate(root);
        }

        static void Kill(GameObject go, bool notify)
        {
            if (go.destroyed) return;
            foreach (var child in go.transform.children.ToList()) Kill(child.gameObject, notify);
            foreach (var c in go.components.ToList()) KillComponent(c, notify);
            go.transform.SetParent(null, false);
            go.destroyed = true;
            objects.Remove(go);
        }

        static void KillComponent(Component c, bool notify)
        {
            if (c is MonoBehaviour b)
            {
                // OnDestroy is never sent, unlike Unity, which calls it on a destroyed behaviour
                // that had been awoken.
                if (notify && Live(b) && b.awoken) Send(b, "OnDisable");
                behaviours.Remove(b);
                invocations.RemoveAll(i => i.owner == b);
                routines.RemoveAll(r => r.owner == b);
            }
            c.destroyed = true;
            if (!(c is Transform)) c.gameObject.components.Remove(c);
        }
    }
}
