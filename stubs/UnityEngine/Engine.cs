// Stand-in for the Unity engine: the player loop, script messages, coroutines, invokes, destruction
// and scenes, driven by the host (the example or a test) one fixed frame at a time.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        /// <summary>
        /// Every frame advances the clock by exactly this step, whereas Unity's frame time varies
        /// with the real frame rate.
        /// </summary>
        public const float FrameStep = 1f / 30f;
        static readonly List<GameObject> all = new List<GameObject>();
        static readonly List<(Object obj, float time)> doomed = new List<(Object, float)>();
        static readonly List<Invocation> invokes = new List<Invocation>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static readonly Dictionary<int, (string name, Action build)> scenes = new Dictionary<int, (string, Action)>();
        internal static int suspended;
        static int? pendingScene;
        internal static bool buildingPrefab;
        public static bool quitRequested;
        public static readonly List<string> guiLabels = new List<string>();
        internal static bool inGui;

        class Invocation { public MonoBehaviour target; public string method; public float due, repeat; }

        internal static void Register(GameObject go) => all.Add(go);
        internal static IEnumerable<GameObject> Live() => Hierarchy().Where(g => !g.destroyed);

        /// <summary>Every object of the scenes in hierarchy order: roots in creation order, children depth first.</summary>
        public static IEnumerable<GameObject> Hierarchy() =>
            all.Where(g => g.transform.parent == null && !g.isPrefab && !g.destroyed).ToList().SelectMany(g => g.transform.Tree()).Select(t => t.gameObject);

        /// <summary>Makes a prefab: objects built inside are kept out of the scenes and run no scripts.</summary>
        public static GameObject Prefab(string name, Action<GameObject> build)
        {
            bool was = buildingPrefab;
            buildingPrefab = true;
            try
            {
                var go = new GameObject(name);
                build(go);
                return go;
            }
            finally { buildingPrefab = was; }
        }

        public static void RegisterScene(int buildIndex, string name, Action build) => scenes[buildIndex] = (name, build);
        public static int SceneIndex(string name) => scenes.Where(s => s.Value.name == name).Select(s => s.Key).DefaultIfEmpty(-1).First();
        public static string SceneName(int index) => scenes.TryGetValue(index, out var s) ? s.name : null;
        public static int activeScene = -1;

        internal static void RequestScene(int index)
        {
            if (!scenes.ContainsKey(index)) { Debug.LogError("Scene with build index " + index + " couldn't be loaded"); return; }
            pendingScene = index;
        }

        /// <summary>Builds a scene at once as its scene file would load it: objects first, then Awake and OnEnable.</summary>
        public static void LoadSceneNow(int index)
        {
            pendingScene = null;
            Close(all.Where(g => g.transform.parent == null && !g.kept && !g.isPrefab && !g.destroyed).ToList());
            activeScene = index;
            int first = all.Count;
            suspended++;
            try { scenes[index].build(); }
            catch (Exception e) { Debug.LogException(e); }
            finally { suspended--; }
            foreach (var go in all.Skip(first).Where(g => g.transform.parent == null).ToList())
                ActivationChanged(go, true);
        }

        /// <summary>Closes these roots as Unity does: OnDisable on every behaviour before any object goes.</summary>
        static void Close(List<GameObject> roots)
        {
            foreach (var b in roots.SelectMany(g => g.GetComponentsInChildren<Behaviour>(true)).ToList()) Sleep(b, true);
            foreach (var go in roots) DestroyNow(go);
        }

        /// <summary>Destroys every object, kept ones too, and starts the clocks and input again.</summary>
        public static void Reset()
        {
            // Again while OnDisable makes new objects (a singleton looked up while saving).
            for (List<GameObject> roots; (roots = all.Where(g => g.transform.parent == null && !g.destroyed).ToList()).Count > 0;)
                Close(roots);
            all.Clear(); doomed.Clear(); invokes.Clear(); guiLabels.Clear();
            pendingScene = null; activeScene = -1; quitRequested = false;
            Time.Reset();
            Input.SetPointer(Vector2.zero, false);
            Input.EndFrame();
        }

        public static void Run(float seconds)
        {
            for (int i = 0; i < Math.Round(seconds / FrameStep) && !quitRequested; i++) Frame();
        }

        public static void Frame()
        {
            Time.Advance(FrameStep);
            // Animators step here before physics and Update; Unity evaluates animation after
            // Update and before LateUpdate.
            foreach (var a in Behaviours<Animator>()) a.Step();
            // Physics steps exactly once per frame and no FixedUpdate message is sent, whereas
            // Unity calls FixedUpdate on its own fixed timestep, which can run several times in a
            // frame or not at all.
            Physics.Step();
            List<MonoBehaviour> pending;
            while ((pending = Behaviours<MonoBehaviour>().Where(b => !b.started).ToList()).Count > 0)
                foreach (var b in pending.Where(b => b.isActiveAndEnabled && !b.started))
                {
                    b.started = true;
                    Send(b, "Start");
                }
            foreach (var b in Behaviours<MonoBehaviour>()) if (b.isActiveAndEnabled) Send(b, "Update");
            foreach (var b in all.ToList().Where(g => !g.destroyed).SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList())
                foreach (var r in b.routines.ToList()) Resume(r);
            foreach (var inv in invokes.Where(i => i.due <= Time.time).ToList())
            {
                if (inv.repeat >= 0) inv.due += Math.Max(inv.repeat, 0.0001f); else invokes.Remove(inv);
                if (inv.target) Call(inv.target, FindMethod(inv.target.GetType(), inv.method), null);
            }
            foreach (var b in Behaviours<MonoBehaviour>()) if (b.isActiveAndEnabled) Send(b, "LateUpdate");
            guiLabels.Clear();
            inGui = true;
            // OnGUI is sent once per frame here, while Unity calls it several times a frame, once
            // for each GUI event such as layout and repaint.
            foreach (var b in Behaviours<MonoBehaviour>()) if (b.isActiveAndEnabled) Send(b, "OnGUI");
            inGui = false;
            EndOfFrame();
            Input.EndFrame();
        }

        static void EndOfFrame()
        {
            foreach (var d in doomed.Where(d => d.time <= Time.time).ToList())
            {
                doomed.Remove(d);
                if (d.obj) DestroyNow(d.obj);
            }
            all.RemoveAll(g => g.destroyed);
            if (pendingScene is int index) LoadSceneNow(index);
        }

        static List<T> Behaviours<T>() where T : Behaviour =>
            Live().Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).Where(b => b.enabled && b.awoken).ToList();

        internal static MethodInfo FindMethod(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out var m)) return m;
            for (Type t = type; t != null && m == null; t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(x => x.Name == name).OrderBy(x => x.GetParameters().Length).FirstOrDefault();
            return methods[(type, name)] = m;
        }

        internal static void Send(Component c, string message, params object[] args)
        {
            var m = FindMethod(c.GetType(), message);
            if (m != null) Call(c, m, args);
        }

        static void Call(Component c, MethodInfo m, object[] args)
        {
            if (m == null) return;
            try
            {
                object result = m.Invoke(c, m.GetParameters().Length == 0 ? null : args);
                // Any message whose method returns an IEnumerator becomes a coroutine here, Update
                // and OnGUI included; Unity runs only Start and some event messages as coroutines.
                if (result is IEnumerator e && c is MonoBehaviour mb) StartRoutine(mb, e, null);
            }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
            catch (Exception e) { Debug.LogException(e); }
        }

        internal static void SendToObject(GameObject go, string message, params object[] args)
        {
            foreach (var b in go.components.OfType<MonoBehaviour>().ToList())
                if (b.isActiveAndEnabled) Send(b, message, args);
        }

        internal static void ComponentAdded(Component c)
        {
            if (suspended == 0 && c is Behaviour b && c.gameObject.activeInHierarchy) Wake(b);
        }

        static void Wake(Behaviour b)
        {
            if (!b.awoken)
            {
                b.awoken = true;
                Send(b, "Awake");
            }
            if (b.enabled && !b.live && !b.destroyed && b.gameObject.activeInHierarchy)
            {
                b.live = true;
                Send(b, "OnEnable");
            }
        }

        static void Sleep(Behaviour b, bool stopRoutines)
        {
            if (b is MonoBehaviour mb && stopRoutines) mb.StopAllCoroutines();
            if (!b.live) return;
            b.live = false;
            Send(b, "OnDisable");
        }

        internal static void ActivationChanged(GameObject go, bool active)
        {
            if (suspended > 0 || go.isPrefab) return;
            foreach (var t in go.transform.Tree().ToList())
            {
                if (t.gameObject.activeInHierarchy != active) continue;
                foreach (var b in t.gameObject.components.OfType<Behaviour>().ToList())
                    if (active) Wake(b); else Sleep(b, true);
            }
        }

        internal static void EnabledChanged(Behaviour b, bool enabled)
        {
            if (suspended > 0) return;
            if (enabled) Wake(b); else Sleep(b, false);
        }

        internal static void ScheduleDestroy(Object obj, float t)
        {
            doomed.Add((obj, Time.time + t));
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject go)
            {
                foreach (var b in go.GetComponentsInChildren<Behaviour>(true).ToList()) Sleep(b, true);
                foreach (var t in go.transform.Tree().Reverse().ToList())
                {
                    foreach (var c in t.gameObject.components.ToList()) DestroyComponent(c);
                    t.gameObject.destroyed = true;
                }
                go.transform.parentRef?.children.Remove(go.transform);
                go.transform.parentRef = null;
            }
            else if (obj is Transform tr) DestroyNow(tr.gameObject);
            else if (obj is Component c)
            {
                DestroyComponent(c);
                c.gameObject.components.Remove(c);
            }
            else obj.destroyed = true;
        }

        static void DestroyComponent(Component c)
        {
            if (c is Behaviour b)
            {
                Sleep(b, true);
                if (b.awoken) Send(b, "OnDestroy");
            }
            c.destroyed = true;
        }

        internal static Coroutine StartRoutine(MonoBehaviour owner, IEnumerator routine, string method)
        {
            if (routine == null) return null;
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = owner, method = method };
            co.stack.Push(routine);
            owner.routines.Add(co);
            Advance(co);
            return co;
        }

        static void Resume(Coroutine co)
        {
            if (co.done || !co.owner) { co.owner.routines.Remove(co); return; }
            object w = co.waiting;
            bool ready = w switch
            {
                WaitForSeconds s => Time.time >= s.due,
                WaitForSecondsRealtime s => Time.realtimeSinceStartup >= s.due,
                WaitUntil u => u.predicate(),
                CustomYieldInstruction c => !c.keepWaiting,
                Coroutine other => other.done,
                _ => true
            };
            if (ready) Advance(co);
        }

        static void Advance(Coroutine co)
        {
            while (!co.done)
            {
                IEnumerator top = co.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); more = false; co.stack.Clear(); }
                if (co.done) break;
                if (!more)
                {
                    if (co.stack.Count > 0) co.stack.Pop();
                    if (co.stack.Count == 0) co.done = true;
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested) { co.stack.Push(nested); continue; }
                if (y is WaitForSeconds s) s.due = Time.time + s.seconds;
                if (y is WaitForSecondsRealtime r) r.due = Time.realtimeSinceStartup + r.seconds;
                co.waiting = y;
                return;
            }
            co.owner.routines.Remove(co);
        }

        internal static void AddInvoke(MonoBehaviour target, string method, float time, float repeat) =>
            invokes.Add(new Invocation { target = target, method = method, due = Time.time + time, repeat = repeat });
        internal static void CancelInvoke(MonoBehaviour target, string method) =>
            invokes.RemoveAll(i => i.target == (object)target && (method == null || i.method == method));
        internal static bool IsInvoking(MonoBehaviour target, string method) =>
            invokes.Any(i => i.target == (object)target && i.method == method);
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal string method;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object waiting;
        internal bool done;
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        internal float due;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForSecondsRealtime : YieldInstruction
    {
        internal readonly float seconds;
        internal float due;
        public WaitForSecondsRealtime(float time) { seconds = time; }
    }

    public sealed class WaitUntil : YieldInstruction
    {
        internal readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public void Reset() { }
    }
}
