// Stand-in for Unity's player loop (engine not available on .NET): lifecycle messages, coroutines, Invoke, Destroy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
    public static class Engine
    {
        // Invoked at the start of each frame (the start reads typed input there).
        public static event Action BeforeFrame;

        // Rebuilds scene <index> after SceneManager.LoadScene cleared the old one.
        public static Action<int> SceneLoader;

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<MonoBehaviour> pendingStarts = new List<MonoBehaviour>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
        static readonly List<Object> destroyQueue = new List<Object>();
        static readonly Dictionary<(Type, string), MethodInfo> messageCache = new Dictionary<(Type, string), MethodInfo>();
        static int frame;
        static float fixedTimeLeft;
        static int pendingScene = -1;

        class InvokeEntry
        {
            public MonoBehaviour target;
            public string method;
            public float time;
        }

        public static void Step(float deltaTime)
        {
            frame++;
            try
            {
                BeforeFrame?.Invoke();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            Time.Advance(deltaTime);
            RunStarts();
            fixedTimeLeft += Time.deltaTime;
            // Catch-up is capped here at ten FixedUpdate steps per frame, and any time still owed
            // after that is dropped; Unity has no step cap and bounds the catch-up through
            // Time.maximumDeltaTime instead.
            for (int steps = 0; fixedTimeLeft >= Time.fixedDeltaTime && steps < 10; steps++)
            {
                fixedTimeLeft -= Time.fixedDeltaTime;
                SendLoop("FixedUpdate");
                RunStarts();
            }
            if (fixedTimeLeft >= Time.fixedDeltaTime)
            {
                fixedTimeLeft = 0f;
            }
            SendLoop("Update");
            ResumeCoroutines(null);
            RunInvokes();
            SendLoop("LateUpdate");
            ResumeCoroutines(typeof(WaitForEndOfFrame));
            EndOfFrame();
        }

        // Runs the loop in real time until Application.Quit.
        public static void Run()
        {
            Stopwatch clock = Stopwatch.StartNew();
            double last = 0;
            while (!Application.quitRequested)
            {
                // A non-positive targetFrameRate gives a fixed 30 frames per second here, whereas
                // Unity then runs at the platform's default rate.
                int fps = Application.targetFrameRate > 0 ? Application.targetFrameRate : 30;
                double now = clock.Elapsed.TotalSeconds;
                Step((float)Math.Min(now - last, 1.0 / 3.0));
                last = now;
                double wait = 1.0 / fps - (clock.Elapsed.TotalSeconds - now);
                if (wait > 0)
                {
                    Thread.Sleep(TimeSpan.FromSeconds(wait));
                }
            }
            SendAll("OnApplicationQuit");
        }

        public static void Reset()
        {
            DestroyScene(false);
            pendingStarts.Clear();
            coroutines.Clear();
            invokes.Clear();
            destroyQueue.Clear();
            frame = 0;
            fixedTimeLeft = 0f;
            pendingScene = -1;
            Application.quitRequested = false;
            Time.Reset();
        }

        // SceneManager.LoadScene: at the end of this frame the scene's objects go and SceneLoader rebuilds it.
        internal static void LoadScene(int index)
        {
            pendingScene = index;
        }

        // Sends a message (OnApplicationQuit) to every awoken behaviour.
        internal static void SendAll(string message)
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
            {
                if (!mb.destroyed && mb.awoken)
                {
                    Send(mb, message);
                }
            }
        }

        // Sends a loop message (FixedUpdate, Update, LateUpdate) to every started, enabled and active behaviour.
        static void SendLoop(string message)
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
            {
                if (!mb.destroyed && mb.started && mb.enableDelivered)
                {
                    Send(mb, message);
                }
            }
        }

        // The most derived method of that name (any visibility) taking no parameters, or null.
        static MethodInfo FindMessage(Type type, string message)
        {
            var key = (type, message);
            if (messageCache.TryGetValue(key, out MethodInfo found))
            {
                return found;
            }
            for (Type t = type; !(t is null) && t != typeof(MonoBehaviour) && found is null; t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name == message && m.GetParameters().Length == 0 && !m.IsGenericMethodDefinition)
                    {
                        found = m;
                        break;
                    }
                }
            }
            messageCache[key] = found;
            return found;
        }

        internal static void Send(MonoBehaviour mb, string message)
        {
            MethodInfo m = FindMessage(mb.GetType(), message);
            if (m is null)
            {
                return;
            }
            try
            {
                object result = m.Invoke(mb, null);
                // Any message method returning IEnumerator is started as a coroutine here, the
                // loop messages included, while Unity logs an error for Update, FixedUpdate or
                // LateUpdate written as a coroutine.
                if (result is IEnumerator routine)
                {
                    StartCoroutine(mb, routine);
                }
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
            }
        }

        internal static IEnumerable<Type> RequiredComponents(Type type)
        {
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (!(r.type is null))
                {
                    yield return r.type;
                }
            }
        }

        internal static Component CreateComponent(Type type)
        {
            return (Component)Activator.CreateInstance(type, true);
        }

        // Lifecycle

        // Brings each object under go whose activeInHierarchy changed up to date: Awake/OnEnable or OnDisable.
        internal static void RefreshActive(GameObject go)
        {
            bool active = go.activeInHierarchy;
            if (active == go.activeDelivered)
            {
                return;
            }
            go.activeDelivered = active;
            foreach (Component c in go.components.ToArray())
            {
                if (active)
                {
                    Activate(c);
                }
                else
                {
                    Deactivate(c);
                }
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                RefreshActive(child.gameObject);
            }
        }

        internal static void Activate(Component c)
        {
            if (!(c is MonoBehaviour mb) || mb.destroyed)
            {
                return;
            }
            if (!mb.awoken)
            {
                mb.awoken = true;
                Send(mb, "Awake");
            }
            if (mb.enabled && !mb.enableDelivered && !mb.destroyed && mb.gameObject.activeInHierarchy)
            {
                mb.enableDelivered = true;
                Send(mb, "OnEnable");
                if (!mb.started)
                {
                    pendingStarts.Add(mb);
                }
            }
        }

        static void Deactivate(Component c)
        {
            if (!(c is MonoBehaviour mb))
            {
                return;
            }
            StopCoroutines(mb);
            if (mb.enableDelivered)
            {
                mb.enableDelivered = false;
                Send(mb, "OnDisable");
            }
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (!(b is MonoBehaviour mb) || mb.destroyed)
            {
                return;
            }
            if (mb.enabled)
            {
                if (mb.gameObject.activeInHierarchy)
                {
                    Activate(mb);
                }
            }
            else if (mb.enableDelivered)
            {
                mb.enableDelivered = false;
                Send(mb, "OnDisable");
            }
        }

        static void RunStarts()
        {
            while (pendingStarts.Count > 0)
            {
                MonoBehaviour[] batch = pendingStarts.ToArray();
                pendingStarts.Clear();
                foreach (MonoBehaviour mb in batch)
                {
                    if (!mb.destroyed && !mb.started && mb.enableDelivered)
                    {
                        mb.started = true;
                        Send(mb, "Start");
                    }
                }
            }
        }

        // Destroy

        internal static void ScheduleDestroy(Object obj)
        {
            if (obj is null || obj.destroyed)
            {
                return;
            }
            if (!destroyQueue.Contains(obj))
            {
                destroyQueue.Add(obj);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj is null || obj.destroyed)
            {
                return;
            }
            if (obj is GameObject go)
            {
                DestroyGameObject(go);
            }
            else if (obj is Transform)
            {
                Debug.LogError("Destroying the transform component is not allowed.");
            }
            else if (obj is Component c)
            {
                DestroyComponent(c);
            }
            else
            {
                obj.destroyed = true;
            }
        }

        static void DestroyComponent(Component c)
        {
            if (c is MonoBehaviour mb)
            {
                Deactivate(mb);
                if (mb.awoken)
                {
                    Send(mb, "OnDestroy");
                }
                behaviours.Remove(mb);
                Forget(mb);
            }
            c.gameObject?.components.Remove(c);
            c.destroyed = true;
        }

        static void DestroyGameObject(GameObject root)
        {
            List<GameObject> all = new List<GameObject>();
            Collect(root, all);
            foreach (GameObject go in all)
            {
                go.activeDelivered = false;
                foreach (Component c in go.components.ToArray())
                {
                    Deactivate(c);
                }
            }
            foreach (GameObject go in all)
            {
                foreach (Component c in go.components.ToArray())
                {
                    if (c is MonoBehaviour mb && mb.awoken && !mb.destroyed)
                    {
                        Send(mb, "OnDestroy");
                    }
                }
            }
            root.transform.Attach(null);
            foreach (GameObject go in all)
            {
                foreach (Component c in go.components)
                {
                    c.destroyed = true;
                    if (c is MonoBehaviour mb)
                    {
                        behaviours.Remove(mb);
                        Forget(mb);
                    }
                }
                go.destroyed = true;
                objects.Remove(go);
            }
        }

        static void Collect(GameObject go, List<GameObject> all)
        {
            if (go.destroyed)
            {
                return;
            }
            all.Add(go);
            foreach (Transform child in go.transform.children)
            {
                Collect(child.gameObject, all);
            }
        }

        static void Forget(MonoBehaviour mb)
        {
            StopCoroutines(mb);
            invokes.RemoveAll(e => ReferenceEquals(e.target, mb));
            pendingStarts.Remove(mb);
        }

        static void EndOfFrame()
        {
            while (destroyQueue.Count > 0)
            {
                Object[] batch = destroyQueue.ToArray();
                destroyQueue.Clear();
                foreach (Object obj in batch)
                {
                    DestroyNow(obj);
                }
            }
            if (pendingScene >= 0)
            {
                int index = pendingScene;
                pendingScene = -1;
                DestroyScene(true);
                SceneLoader?.Invoke(index);
            }
        }

        // Destroys every root object but the prefab assets (and, keepDontDestroy, those kept across scene loads).
        static void DestroyScene(bool keepDontDestroy)
        {
            foreach (GameObject go in objects.ToArray())
            {
                if (!go.destroyed && go.transform.parent is null && !(keepDontDestroy && go.dontDestroy) && !go.isAsset)
                {
                    DestroyGameObject(go);
                }
            }
        }

        // Coroutines

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine is null)
            {
                return null;
            }
            if (owner.destroyed || !owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine co = new Coroutine();
            co.owner = owner;
            co.stack.Push(routine);
            coroutines.Add(co);
            Advance(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (ReferenceEquals(co.owner, owner))
                {
                    Finish(co);
                }
            }
        }

        static void Finish(Coroutine co)
        {
            co.done = true;
            coroutines.Remove(co);
        }

        // Runs the routine until it yields something to wait for; nested routines run to their end first.
        static void Advance(Coroutine co)
        {
            while (!co.done)
            {
                IEnumerator top = co.stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Finish(co);
                    return;
                }
                if (co.done)
                {
                    return;
                }
                if (!more)
                {
                    co.stack.Pop();
                    if (co.stack.Count == 0)
                    {
                        Finish(co);
                        return;
                    }
                    continue;
                }
                object current = top.Current;
                if (current is IEnumerator nested)
                {
                    co.stack.Push(nested);
                    continue;
                }
                co.waitingFor = current;
                co.yieldFrame = frame;
                if (current is WaitForSeconds w)
                {
                    co.resumeTime = Time.time + w.seconds;
                }
                return;
            }
        }

        // phase: null for the pass after Update, else the yield type this pass serves.
        static void ResumeCoroutines(Type phase)
        {
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.done)
                {
                    continue;
                }
                if (co.owner.destroyed || !co.owner.gameObject.activeInHierarchy)
                {
                    Finish(co);
                    continue;
                }
                object wait = co.waitingFor;
                bool ready;
                if (wait is WaitForEndOfFrame)
                {
                    ready = wait.GetType() == phase;
                }
                else if (phase != null || co.yieldFrame == frame)
                {
                    ready = false;
                }
                else if (wait is WaitForSeconds)
                {
                    ready = Time.time >= co.resumeTime;
                }
                else if (wait is Coroutine other)
                {
                    ready = other.done;
                }
                else
                {
                    ready = true;
                }
                if (ready)
                {
                    Advance(co);
                }
            }
        }

        // Invoke

        internal static void AddInvoke(MonoBehaviour target, string method, float time)
        {
            InvokeEntry e = new InvokeEntry();
            e.target = target;
            e.method = method;
            e.time = Time.time + time;
            invokes.Add(e);
        }

        internal static void CancelInvoke(MonoBehaviour target, string method)
        {
            invokes.RemoveAll(e => ReferenceEquals(e.target, target) && e.method == method);
        }

        static void RunInvokes()
        {
            foreach (InvokeEntry e in invokes.ToArray())
            {
                if (e.time > Time.time || !invokes.Contains(e))
                {
                    continue;
                }
                invokes.Remove(e);
                if (!e.target.destroyed)
                {
                    // A method name with no parameterless match is skipped without a message here,
                    // while Unity logs an error that the invoked method couldn't be called.
                    Send(e.target, e.method);
                }
            }
        }
    }
}
