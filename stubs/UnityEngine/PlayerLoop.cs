// Stand-in for Unity's player loop: the frame clock (Time), script messages in Unity's order,
// coroutines, Invoke, and the end-of-frame Destroy. The host (or a test) runs frames with PlayerLoop.RunFrame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public class WaitForEndOfFrame : YieldInstruction
    {
    }

    public class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public void Reset() { }
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
        /// <summary>
        /// Progress jumps from 0 straight to 1 here, whereas Unity reports values in between while
        /// loading.
        /// </summary>
        public float progress { get { return isDone ? 1f : 0f; } }
        public bool allowSceneActivation { get; set; } = true;
        public event Action<AsyncOperation> completed;

        internal void Complete()
        {
            isDone = true;
            completed?.Invoke(this);
        }
    }

    public class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal Func<bool> waitUntil;
        internal bool endOfFrame, done;
        internal int steppedFrame;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            stack.Push(routine);
        }
    }

    public class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float unscaledTime { get { return time; } }
        public static float unscaledDeltaTime { get { return deltaTime; } }
        /// <summary>
        /// The unscaled values and realtimeSinceStartup all follow the frame clock that RunFrame
        /// advances, not the wall clock as in Unity.
        /// </summary>
        public static float realtimeSinceStartup { get { return time; } }
        /// <summary>
        /// timeScale is stored but RunFrame never applies it, so time and deltaTime advance at full
        /// rate even at 0. Unity scales them by it.
        /// </summary>
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; internal set; }
    }

    public static class PlayerLoop
    {
        /// <summary>The host's table: called for each script before its first Awake, as a prefab's saved event listeners would be there.</summary>
        public static Action<MonoBehaviour> onFirstWake;

        /// <summary>Called once a frame after LateUpdate (tweens hook here).</summary>
        public static event Action Updated;

        private static readonly List<Component> components = new List<Component>();
        private static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly List<Object> toDestroy = new List<Object>();
        private static readonly List<(MonoBehaviour target, string method, float at)> invokes = new List<(MonoBehaviour, string, float)>();
        private static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();

        internal static void Register(Component c) { components.Add(c); }

        /// <summary>Runs one frame of the given length: scene loads, Start, Update, coroutines, Invoke, LateUpdate, end of frame, Destroy.</summary>
        public static void RunFrame(float deltaTime = 1f / 60f)
        {
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;
            Time.frameCount++;
            SceneManager.ProcessPendingLoads();
            foreach (var mb in Live()) if (!mb.started && mb.isActiveAndEnabled) { mb.started = true; Send(mb, "Start"); }
            foreach (var mb in Live()) if (mb.started && mb.isActiveAndEnabled) Send(mb, "Update");
            ResumeCoroutines(false);
            foreach (var inv in invokes.Where(i => i.at <= Time.time).ToList())
            {
                invokes.Remove(inv);
                if (inv.target) Send(inv.target, inv.method);
            }
            foreach (var mb in Live()) if (mb.started && mb.isActiveAndEnabled) Send(mb, "LateUpdate");
            Updated?.Invoke();
            ResumeCoroutines(true);
            Input.EndFrame();
            foreach (var o in toDestroy.ToList()) DestroyNow(o);
            toDestroy.Clear();
        }

        /// <summary>Runs frames until the given number of seconds of the frame clock have passed.</summary>
        public static void RunSeconds(float seconds, float deltaTime = 1f / 60f)
        {
            float end = Time.time + seconds;
            do RunFrame(deltaTime); while (Time.time < end);
        }

        private static List<MonoBehaviour> Live() { return components.OfType<MonoBehaviour>().Where(c => !c.destroyed).ToList(); }

        internal static void Send(MonoBehaviour target, string message)
        {
            var method = FindMessage(target.GetType(), message);
            if (method == null) return;
            try
            {
                var result = method.Invoke(target, null);
                if (result is IEnumerator routine && message == "Start") target.StartCoroutine(routine);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        }

        private static MethodInfo FindMessage(Type type, string name)
        {
            lock (messages)
            {
                if (!messages.TryGetValue((type, name), out var method))
                {
                    for (var t = type; t != null && method == null; t = t.BaseType)
                        method = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                    messages[(type, name)] = method;
                }
                return method;
            }
        }

        /// <summary>Awake once, then OnEnable when the behaviour is enabled and its object active.</summary>
        internal static void Wake(Component c)
        {
            if (!(c is MonoBehaviour mb) || mb.destroyed) return;
            if (!mb.awoken)
            {
                mb.awoken = true;
                onFirstWake?.Invoke(mb);
                Send(mb, "Awake");
            }
            if (mb.isActiveAndEnabled) Send(mb, "OnEnable");
        }

        /// <summary>Runs a change of the tree and sends OnEnable/OnDisable (and first Awake) to what it turned on or off.</summary>
        internal static void ChangeActivation(GameObject go, Action change)
        {
            var objects = go.SelfAndDescendants().ToList();
            var before = objects.Select(o => o.activeInHierarchy).ToList();
            change();
            for (int i = 0; i < objects.Count; i++)
            {
                bool now = objects[i].activeInHierarchy;
                if (now == before[i]) continue;
                foreach (var c in objects[i].components.ToList())
                {
                    if (now) Wake(c);
                    else if (c is MonoBehaviour mb && mb.awoken)
                    {
                        if (mb.enabled) Send(mb, "OnDisable");
                        StopCoroutines(mb);
                    }
                }
            }
        }

        internal static void ScheduleDestroy(Object obj) { if (!toDestroy.Contains(obj)) toDestroy.Add(obj); }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject go)
            {
                if (go.activeInHierarchy) ChangeActivation(go, () => go.SetActiveSilently(false));
                foreach (var g in go.SelfAndDescendants().ToList())
                    foreach (var c in g.components.ToList()) DestroyComponent(c);
                var parent = go.transform.parent;
                if (parent != null) parent.children.Remove(go.transform);
                else go.sceneData?.roots.Remove(go);
                foreach (var g in go.SelfAndDescendants().ToList()) g.destroyed = true;
            }
            else if (obj is Component c)
            {
                if (c is Transform) { DestroyNow(c.gameObject); return; }
                if (c is MonoBehaviour mb && mb.isActiveAndEnabled && mb.awoken) Send(mb, "OnDisable");
                DestroyComponent(c);
                c.gameObject.components.Remove(c);
            }
            else obj.destroyed = true;
        }

        private static void DestroyComponent(Component c)
        {
            if (c is MonoBehaviour mb)
            {
                StopCoroutines(mb);
                if (mb.awoken) Send(mb, "OnDestroy");
            }
            c.destroyed = true;
            components.Remove(c);
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) throw new ArgumentNullException(nameof(routine));
            var co = new Coroutine(owner, routine);
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                co.done = true;
                return co;
            }
            coroutines.Add(co);
            Step(co);
            return co;
        }

        internal static void StopCoroutine(Coroutine co)
        {
            if (co == null) return;
            co.done = true;
            coroutines.Remove(co);
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (var co in coroutines.Where(c => c.owner == owner).ToList()) StopCoroutine(co);
        }

        private static void ResumeCoroutines(bool endOfFrame)
        {
            foreach (var co in coroutines.ToList())
            {
                if (co.done || co.endOfFrame != endOfFrame) continue;
                if (co.waitUntil != null && !co.waitUntil()) continue;
                if (co.waitUntil == null && !endOfFrame && co.steppedFrame == Time.frameCount) continue;
                Step(co);
            }
        }

        // Runs a coroutine until it yields something to wait for.
        private static void Step(Coroutine co)
        {
            co.waitUntil = null;
            co.endOfFrame = false;
            co.steppedFrame = Time.frameCount;
            while (!co.done && co.stack.Count > 0)
            {
                var top = co.stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    more = false;
                    co.stack.Clear();
                }
                if (!more)
                {
                    if (co.stack.Count > 0) co.stack.Pop();
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested && !(y is CustomYieldInstruction))
                {
                    co.stack.Push(nested);
                    continue;
                }
                if (y is WaitForSeconds wfs)
                {
                    float until = Time.time + wfs.seconds;
                    co.waitUntil = () => Time.time >= until;
                }
                else if (y is WaitForEndOfFrame) co.endOfFrame = true;
                else if (y is Coroutine other) co.waitUntil = () => other.done;
                else if (y is AsyncOperation op) co.waitUntil = () => op.isDone;
                else if (y is CustomYieldInstruction custom) co.waitUntil = () => !custom.keepWaiting;
                return;
            }
            co.done = true;
            coroutines.Remove(co);
        }

        internal static void Invoke(MonoBehaviour target, string method, float time) { invokes.Add((target, method, Time.time + time)); }

        internal static void CancelInvoke(MonoBehaviour target, string method) { invokes.RemoveAll(i => i.target == target && i.method == method); }

        /// <summary>Forgets every object, scene and pending job, as a fresh start of the player (used between tests).</summary>
        public static void Reset()
        {
            SceneManager.Reset();
            components.Clear();
            coroutines.Clear();
            toDestroy.Clear();
            invokes.Clear();
            Time.time = 0;
            Time.frameCount = 0;
        }
    }
}
