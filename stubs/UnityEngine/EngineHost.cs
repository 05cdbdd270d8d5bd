// Plain stand-in for the part of the Unity engine that runs the game: the scene's objects, the
// lifecycle messages in Unity's order, coroutines, end-of-frame destruction and scene reloads.
// The host-facing calls (LoadScene, Frame, Reset, Register, Asset, Send, Key, Mouse, Touches) are
// what the engine's player loop and scene loader would do; the start (host/) and the tests call them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class EngineHost
    {
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
        static readonly Dictionary<string, Object> resources = new Dictionary<string, Object>();
        static readonly Dictionary<string, MethodInfo> messages = new Dictionary<string, MethodInfo>();
        static List<Component> pendingAwake;
        static Action sceneBuilder;
        static AsyncOperation pendingLoad;
        static float fixedAccumulator;

        /// <summary>The active scene's name.</summary>
        public static string SceneName { get; private set; } = "Game";

        /// <summary>Set by Application.Quit.</summary>
        public static bool QuitRequested { get; internal set; }

        /// <summary>Exceptions thrown by the game's messages and coroutines; the engine logs them and goes on.</summary>
        public static readonly List<Exception> Errors = new List<Exception>();

        #region Host-facing calls

        /// <summary>Builds a scene: Awake and OnEnable wait until <paramref name="build"/> returns, then run in creation order. The builder is kept for reloads.</summary>
        public static void LoadScene(Action build, string sceneName = "Game")
        {
            sceneBuilder = build;
            SceneName = sceneName;
            Build();
        }

        /// <summary>Runs one frame of the given length in seconds (scaled by Time.timeScale for game time).</summary>
        public static void Frame(float deltaTime = 1f / 60f)
        {
            Time.Advance(deltaTime);
            foreach (var c in Live()) if (c is Behaviour b && c.awoken && !c.started && b.isActiveAndEnabled) { c.started = true; Call(c, "Start"); }

            fixedAccumulator += Time.deltaTime;
            float frameDelta = Time.deltaTime;
            while (Time.fixedDeltaTime > 0f && fixedAccumulator >= Time.fixedDeltaTime)
            {
                fixedAccumulator -= Time.fixedDeltaTime;
                Time.deltaTime = Time.fixedDeltaTime;
                // No physics step follows FixedUpdate here, unlike Unity, so contacts and triggers
                // reach components only through Send.
                Broadcast("FixedUpdate");
                Resume(Wait.FixedUpdate);
            }
            Time.deltaTime = frameDelta;

            Broadcast("Update");
            Resume(Wait.Frame);
            Broadcast("LateUpdate");
            // Nothing is rendered, so end-of-frame waits resume straight after LateUpdate, while
            // Unity resumes them after the frame has been rendered.
            Resume(Wait.EndOfFrame);

            DestroyDue();
            if (pendingLoad != null)
            {
                var op = pendingLoad;
                pendingLoad = null;
                foreach (var root in objects.Where(g => g.transform.parent == null && !g.persistent && !g.isAsset).ToList()) DestroyNow(root);
                Build();
                DestroyDue();
                SceneManager.RaiseLoaded();
                op.isDone = true;
            }
            Input.EndFrame();
        }

        static void DestroyDue()
        {
            foreach (var d in destroyQueue.Where(d => d.Value <= Time.time).ToList())
            {
                destroyQueue.Remove(d);
                DestroyNow(d.Key);
            }
        }

        /// <summary>Clears the world: every object, coroutine, resource, input and the clock.</summary>
        public static void Reset()
        {
            foreach (var go in objects.ToList()) MarkDestroyed(go);
            foreach (var r in resources.Values) r.destroyed = true;
            objects.Clear();
            coroutines.Clear();
            destroyQueue.Clear();
            resources.Clear();
            pendingAwake = null;
            pendingLoad = null;
            sceneBuilder = null;
            fixedAccumulator = 0f;
            QuitRequested = false;
            Errors.Clear();
            SceneManager.ClearHandlers();
            Time.Reset();
            Input.EndFrame();
            Input.Clear();
            GooglePlayGames.PlayGamesPlatform.Reset();
            Advertisements.Advertisement.Reset();
            Purchasing.UnityPurchasing.Reset();
        }

        /// <summary>Registers an asset that Resources.Load finds under <paramref name="path"/>; a GameObject becomes a prefab outside the scene.</summary>
        public static T Register<T>(string path, T asset) where T : Object
        {
            if (asset is GameObject go) Asset(go);
            resources[path] = asset;
            return asset;
        }

        /// <summary>Marks a root GameObject as a prefab asset: it stays outside the scene and receives no messages; its clones do.</summary>
        public static GameObject Asset(GameObject go)
        {
            go.isAsset = true;
            return go;
        }

        /// <summary>Delivers a message (a contact, a trigger, an animation event) to every component of the object, as the engine does.</summary>
        public static void Send(GameObject go, string message, params object[] args)
        {
            foreach (var c in go.components.ToList()) if (!c.destroyed) Call(c, message, args);
        }

        /// <summary>A key goes down (it is held until released) or is released.</summary>
        public static void Key(KeyCode key, bool pressed) { Input.SetKey(key, pressed); }

        /// <summary>A mouse button goes down or up at a screen position.</summary>
        public static void Mouse(int button, bool pressed, Vector3 position) { Input.SetMouse(button, pressed, position); }

        /// <summary>The touches of the next frame.</summary>
        public static void Touches(params Touch[] touches) { Input.SetTouches(touches); }

        #endregion

        #region Objects and lifecycle

        internal static IEnumerable<GameObject> SceneObjects()
        {
            return objects.Where(g => !g.destroyed && !IsAsset(g)).ToList();
        }

        internal static bool IsAsset(GameObject go) { return go.transform.root.gameObject.isAsset; }

        internal static Object Resource(string path)
        {
            Object o;
            return resources.TryGetValue(path, out o) && o ? o : null;
        }

        internal static IEnumerable<KeyValuePair<string, Object>> Resources() { return resources.ToList(); }

        internal static void Register(GameObject go) { objects.Add(go); }

        static void Build()
        {
            pendingAwake = new List<Component>();
            try { sceneBuilder?.Invoke(); }
            finally
            {
                var pending = pendingAwake;
                pendingAwake = null;
                foreach (var c in pending)
                    if (!c.destroyed && !IsAsset(c.gameObject) && c.gameObject.activeInHierarchy) AwakeAndEnable(c);
            }
        }

        internal static void ComponentAdded(Component c)
        {
            if (IsAsset(c.gameObject)) return;
            if (pendingAwake != null) pendingAwake.Add(c);
            else if (c.gameObject.activeInHierarchy) AwakeAndEnable(c);
        }

        internal static void CloneAdded(GameObject root)
        {
            foreach (var go in Tree(root)) objects.Add(go);
            if (IsAsset(root)) return;
            if (pendingAwake != null) pendingAwake.AddRange(Tree(root).SelectMany(g => g.components));
            else if (root.activeInHierarchy) Activate(root);
        }

        static IEnumerable<GameObject> Tree(GameObject go)
        {
            yield return go;
            foreach (var t in go.transform.children.ToList())
                foreach (var g in Tree(t.gameObject)) yield return g;
        }

        static void AwakeAndEnable(Component c)
        {
            if (!c.awoken)
            {
                c.awoken = true;
                Call(c, "Awake");
            }
            if (c is Behaviour b && b.enabled && !c.enableSent && !c.destroyed && c.gameObject.activeInHierarchy)
            {
                c.enableSent = true;
                Call(c, "OnEnable");
            }
        }

        static void Activate(GameObject go)
        {
            foreach (var c in go.components.ToList())
                if (!c.destroyed && go.activeInHierarchy) AwakeAndEnable(c);
            foreach (var t in go.transform.children.ToList())
                if (t.gameObject.activeInHierarchy) Activate(t.gameObject);
        }

        static void Deactivate(GameObject go)
        {
            foreach (var c in go.components.ToList())
            {
                if (c.enableSent)
                {
                    c.enableSent = false;
                    Call(c, "OnDisable");
                }
                StopCoroutines(c, co => true);
            }
            foreach (var t in go.transform.children.ToList())
                if (t.gameObject.activeSelf) Deactivate(t.gameObject);
        }

        internal static void ActivityChanged(GameObject go, bool wasActive)
        {
            if (pendingAwake != null || go.destroyed || IsAsset(go)) return;
            bool now = go.activeInHierarchy;
            if (now && !wasActive) Activate(go);
            else if (!now && wasActive) Deactivate(go);
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (pendingAwake != null || b.gameObject == null || !b.awoken || !b.gameObject.activeInHierarchy) return;
            if (b.enabled && !b.enableSent)
            {
                b.enableSent = true;
                Call(b, "OnEnable");
            }
            else if (!b.enabled && b.enableSent)
            {
                b.enableSent = false;
                Call(b, "OnDisable");
            }
        }

        internal static void KeepOnLoad(Object target)
        {
            var go = target as GameObject ?? (target as Component)?.gameObject;
            if (go == null) return;
            if (go.transform.parent != null) Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects.");
            else go.persistent = true;
        }

        internal static void ScheduleDestroy(Object obj, float t)
        {
            if (obj) destroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
        }

        internal static void DestroyNow(Object obj)
        {
            if (!obj) return;
            if (obj is GameObject go)
            {
                if (go.activeInHierarchy && !IsAsset(go)) Deactivate(go);
                var all = Tree(go).ToList();
                foreach (var g in all)
                    foreach (var c in g.components.ToList())
                        if (c.awoken) Call(c, "OnDestroy");
                go.transform.SetParentSilently(null);
                foreach (var g in all) MarkDestroyed(g);
            }
            else if (obj is Component c)
            {
                if (c is Transform) { Debug.LogError("Can't destroy Transform component of '" + c.name + "'."); return; }
                if (c.enableSent)
                {
                    c.enableSent = false;
                    Call(c, "OnDisable");
                }
                if (c.awoken) Call(c, "OnDestroy");
                StopCoroutines(c, co => true);
                c.destroyed = true;
                c.gameObject.components.Remove(c);
            }
            else obj.destroyed = true;
        }

        static void MarkDestroyed(GameObject go)
        {
            foreach (var c in go.components)
            {
                c.destroyed = true;
                StopCoroutines(c, co => true);
            }
            go.destroyed = true;
            objects.Remove(go);
        }

        static List<Component> Live()
        {
            var list = new List<Component>();
            foreach (var go in objects.ToList())
                if (!go.destroyed && go.activeInHierarchy && !IsAsset(go)) list.AddRange(go.components);
            return list;
        }

        static void Broadcast(string message)
        {
            foreach (var c in Live())
                if (c.started && c is Behaviour b && b.isActiveAndEnabled) Call(c, message);
        }

        static MethodInfo Find(Type type, string message, int argCount)
        {
            string key = type.FullName + "|" + message + "|" + argCount;
            MethodInfo found;
            if (messages.TryGetValue(key, out found)) return found;
            for (var t = type; t != null && t != typeof(Component) && found == null; t = t.BaseType)
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(m => m.Name == message && m.GetParameters().Length <= argCount && !m.IsGenericMethodDefinition)
                    .OrderByDescending(m => m.GetParameters().Length).FirstOrDefault();
            messages[key] = found;
            return found;
        }

        static void Call(Component c, string message, params object[] args)
        {
            var m = Find(c.GetType(), message, args.Length);
            if (m == null) return;
            try
            {
                var result = m.Invoke(c, args.Take(m.GetParameters().Length).ToArray());
                // Any message whose method returns an IEnumerator starts a coroutine here, while
                // Unity reports an error instead for Update, LateUpdate and FixedUpdate written as
                // coroutines.
                if (result is IEnumerator routine && c is MonoBehaviour mb) StartCoroutine(mb, routine, null);
            }
            catch (TargetInvocationException e) { Fail(e.InnerException); }
        }

        static void Fail(Exception e)
        {
            Errors.Add(e);
            Debug.LogError(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
        }

        #endregion

        #region Coroutines

        internal enum Wait { Frame, Seconds, Realtime, FixedUpdate, EndOfFrame, Custom, Routine, Operation }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null) return null;
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = owner, routine = routine, methodName = methodName };
            coroutines.Add(co);
            Step(co);
            return co;
        }

        internal static void StopCoroutines(Component owner, Func<Coroutine, bool> match)
        {
            foreach (var co in coroutines.Where(co => co.owner == (object)owner && match(co)).ToList())
            {
                co.stopped = true;
                coroutines.Remove(co);
            }
        }

        static void Step(Coroutine co)
        {
            while (true)
            {
                bool more;
                try { more = co.routine.MoveNext(); }
                catch (Exception e) { Fail(e); more = false; }
                if (co.stopped) return;
                if (!more)
                {
                    co.done = true;
                    coroutines.Remove(co);
                    return;
                }
                co.frame = Time.frameCount;
                object y = co.routine.Current;
                co.wait = Wait.Frame;
                if (y is WaitForSeconds ws) { co.wait = Wait.Seconds; co.resumeAt = Time.time + ws.seconds; }
                else if (y is WaitForSecondsRealtime wr) { co.wait = Wait.Realtime; co.resumeAt = Time.realtimeSinceStartup + wr.waitTime; }
                else if (y is WaitForFixedUpdate) co.wait = Wait.FixedUpdate;
                else if (y is WaitForEndOfFrame) co.wait = Wait.EndOfFrame;
                else if (y is CustomYieldInstruction) { co.wait = Wait.Custom; co.custom = (CustomYieldInstruction)y; }
                else if (y is IEnumerator nested) { co.child = StartCoroutine(co.owner, nested, null); co.wait = Wait.Routine; }
                else if (y is Coroutine other) { co.child = other; co.wait = Wait.Routine; }
                else if (y is AsyncOperation op) { co.operation = op; co.wait = Wait.Operation; }
                return;
            }
        }

        static void Resume(Wait phase)
        {
            foreach (var co in coroutines.ToList())
            {
                if (co.stopped || co.done) continue;
                if (!co.owner || !co.owner.gameObject.activeInHierarchy) { StopCoroutines(co.owner, c => c == co); continue; }
                bool ready;
                switch (co.wait)
                {
                    case Wait.Frame: ready = phase == Wait.Frame && co.frame < Time.frameCount; break;
                    case Wait.Seconds: ready = phase == Wait.Frame && Time.time >= co.resumeAt && co.frame < Time.frameCount; break;
                    case Wait.Realtime: ready = phase == Wait.Frame && Time.realtimeSinceStartup >= co.resumeAt && co.frame < Time.frameCount; break;
                    case Wait.FixedUpdate: ready = phase == Wait.FixedUpdate; break;
                    case Wait.EndOfFrame: ready = phase == Wait.EndOfFrame; break;
                    case Wait.Custom: ready = phase == Wait.Frame && !co.custom.keepWaiting; break;
                    case Wait.Routine: ready = phase == Wait.Frame && (co.child == null || co.child.done); break;
                    default: ready = phase == Wait.Frame && co.operation.isDone; break;
                }
                if (ready) Step(co);
            }
        }

        #endregion

        internal static void RequestLoad(AsyncOperation op)
        {
            if (pendingLoad == null) pendingLoad = op;
        }
    }
}
