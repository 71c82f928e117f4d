// Stand-in for the Unity engine's player loop: object lifecycle (Awake, Start, Update, OnDisable,
// OnDestroy), deferred Destroy, Invoke, coroutines, fixed steps, scene loading and prefab
// instantiation. The host (player/) registers scenes and prefabs and drives frames through this class.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;
using DG.Tweening;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>Engine-side per-frame work of a built-in component (e.g. NavMeshAgent walking).</summary>
    internal interface ITicking { void Tick(); }

    public static class Engine
    {
        const float FixedStep = 0.02f;
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly Dictionary<string, Func<GameObject>> prefabBuilders = new Dictionary<string, Func<GameObject>>();
        static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        static List<GameObject> objects = new List<GameObject>();
        static List<Component> components = new List<Component>();
        static List<MonoBehaviour> pendingStarts = new List<MonoBehaviour>();
        static List<Object> destroyQueue = new List<Object>();
        static List<Coroutine> coroutines = new List<Coroutine>();
        static List<InvokeEntry> invokes = new List<InvokeEntry>();
        static List<Action> later = new List<Action>();
        static List<MonoBehaviour> pendingAwake;
        static string pendingScene;
        static bool buildingAsset;
        static double fixedAccumulator;
        static long fixedSteps;

        /// <summary>The name of the scene now loaded.</summary>
        public static string ActiveScene { get; private set; } = string.Empty;
        /// <summary>Every line the game logged (Debug.Log, warnings, errors), in order.</summary>
        public static List<string> Log { get; } = new List<string>();
        /// <summary>Exceptions thrown by scripts; the engine logs them and goes on, as Unity does.</summary>
        public static List<string> Errors { get; } = new List<string>();
        /// <summary>Called with every logged line; the host prints them.</summary>
        public static Action<string> Output { get; set; }
        public static bool QuitRequested { get; internal set; }

        class InvokeEntry
        {
            public MonoBehaviour owner;
            public string method;
            public double due;
            public float rate;
            public int frame;
        }

        // ---- host API ----

        public static void RegisterScene(string name, Action build) => scenes[name] = build;

        /// <summary>Registers a prefab under its Resources path; it is built once, on first load.</summary>
        public static void RegisterPrefab(string path, Func<GameObject> build) => prefabBuilders[path] = build;

        /// <summary>Starts the game afresh (as a new process would) with the named scene.</summary>
        public static void Boot(string scene)
        {
            foreach (GameObject go in objects.ToList()) DestroyNow(go);
            objects.Clear(); components.Clear(); pendingStarts.Clear(); destroyQueue.Clear();
            coroutines.Clear(); invokes.Clear(); later.Clear(); Tweens.Clear();
            Time.timeScale = 1f; Time.scaledTime = Time.levelTime = Time.realTime = 0; Time.frameCount = 0;
            fixedAccumulator = 0; QuitRequested = false; pendingScene = null;
            Input.Clear();
            PlayerPrefs.Reload();
            LoadNow(scene);
        }

        /// <summary>Runs one frame of dt seconds of real time.</summary>
        public static void Step(float dt)
        {
            Time.frameCount++;
            Time.unscaledDeltaTime = dt;
            // Unity caps deltaTime at Time.maximumDeltaTime, a third of a second by default, and
            // runs fewer fixed steps after a long frame. Here dt is taken whole, so at time scale
            // 1, Step(2f) advances scaled time by 2 s and runs 100 fixed steps.
            Time.deltaTime = dt * Time.timeScale;
            Time.scaledTime += Time.deltaTime;
            Time.levelTime += Time.deltaTime;
            Time.realTime += dt;

            var due = later;
            later = new List<Action>();
            foreach (Action action in due) Guard(action);
            RunPendingStarts();
            // Only Update is sent to scripts. Unity also sends LateUpdate after every Update and
            // FixedUpdate on each fixed step, and nothing here calls either.
            foreach (Component c in components.ToList())
            {
                if (c is ITicking ticking && Runs(c)) Guard(ticking.Tick);
                else if (c is MonoBehaviour mb && mb.started && Runs(mb)) Call(mb, "Update");
            }
            RunInvokes();
            RunCoroutines(false);
            fixedAccumulator += Time.deltaTime;
            // Fixed steps run after this frame's Update, invokes and coroutines. A coroutine
            // waiting on WaitForFixedUpdate therefore resumes later in the frame than in Unity,
            // where the fixed loop comes before Update.
            while (fixedAccumulator >= FixedStep)
            {
                fixedAccumulator -= FixedStep;
                fixedSteps++;
                RunCoroutines(true);
            }
            Tweens.Update(dt);
            Input.EndFrame();
            foreach (Object obj in destroyQueue.ToList()) DestroyNow(obj);
            destroyQueue.Clear();
            if (pendingScene != null)
            {
                string next = pendingScene;
                pendingScene = null;
                LoadNow(next);
            }
        }

        /// <summary>Runs frames of 1/60 s (or dt) until that much real time has passed.</summary>
        public static void Run(float seconds, float dt = 1f / 60f)
        {
            for (float t = 0; t < seconds - 1e-6f; t += dt) Step(dt);
        }

        /// <summary>Live objects of the loaded scenes, in the order they were made.</summary>
        public static IEnumerable<GameObject> Objects => objects.Where(o => !o.destroyed);

        public static GameObject Find(string name) => objects.FirstOrDefault(o => !o.destroyed && o.name == name);

        /// <summary>Runs an outside service's answer at the start of the next frame.</summary>
        internal static void Later(Action action) => later.Add(action);

        // ---- lifecycle ----

        internal static void Register(GameObject go)
        {
            if (buildingAsset) { go.asset = true; return; }
            objects.Add(go);
        }

        static bool Runs(Component c) =>
            !c.destroyed && !c.destroyPending && !c.gameObject.destroyPending && c.gameObject.activeInHierarchy && (!(c is Behaviour b) || b.enabled);

        internal static Component AddComponent(GameObject go, Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = go;
            go.components.Add(c);
            if (go.asset) return c;
            components.Add(c);
            if (c is MonoBehaviour mb) Wake(mb);
            return c;
        }

        /// <summary>Awake now on an active object, or after the scene being built is complete.</summary>
        static void Wake(MonoBehaviour mb)
        {
            if (pendingAwake != null) pendingAwake.Add(mb);
            else if (mb.gameObject.activeInHierarchy) Awake(mb);
        }

        /// <summary>
        /// Awake queues Start, but nothing in this engine ever sends OnEnable. Unity sends it after
        /// Awake and whenever a script or its object is enabled again.
        /// </summary>
        static void Awake(MonoBehaviour mb)
        {
            if (mb.awoken || mb.destroyed) return;
            mb.awoken = true;
            Call(mb, "Awake");
            pendingStarts.Add(mb);
        }

        static void RunPendingStarts()
        {
            while (true)
            {
                var ready = pendingStarts.Where(mb => !mb.started && Runs(mb)).ToList();
                if (ready.Count == 0) break;
                foreach (MonoBehaviour mb in ready)
                {
                    pendingStarts.Remove(mb);
                    if (mb.started || !Runs(mb)) continue;
                    mb.started = true;
                    Call(mb, "Start");
                }
            }
        }

        internal static void SetActive(GameObject go, bool value)
        {
            if (go.active == value) return;
            bool wasActive = go.activeInHierarchy;
            if (!value && wasActive) ForHierarchy(go, OnDisable);
            go.active = value;
            if (value && go.activeInHierarchy && pendingAwake == null && !go.asset)
                ForHierarchy(go, mb => Awake(mb));
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (b is MonoBehaviour mb && !b.enabled && mb.awoken && b.gameObject.activeInHierarchy) Call(mb, "OnDisable");
        }

        static void OnDisable(MonoBehaviour mb)
        {
            if (!mb.awoken) return;
            if (mb.enabled) Call(mb, "OnDisable");
            StopCoroutines(mb, null);
        }

        /// <summary>The action on every script of the object and of its active children.</summary>
        static void ForHierarchy(GameObject go, Action<MonoBehaviour> action)
        {
            foreach (Component c in go.components.ToList())
                if (c is MonoBehaviour mb && !mb.destroyed) action(mb);
            foreach (Transform child in go.transform.children.ToList())
                if (!child.destroyed && child.gameObject.active) ForHierarchy(child.gameObject, action);
        }

        internal static void Destroy(Object obj)
        {
            if (obj == null || obj.destroyPending) return;
            obj.destroyPending = true;
            destroyQueue.Add(obj);
        }

        static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject go)
            {
                if (go.activeInHierarchy) ForHierarchy(go, OnDisable);
                foreach (Transform child in go.transform.children.ToList()) DestroyNow(child.gameObject);
                foreach (Component c in go.components.ToList()) Gone(c);
                go.destroyed = true;
                go.transform.parent = null;
                objects.Remove(go);
            }
            else if (obj is Component c)
            {
                if (c is MonoBehaviour mb && c.gameObject.activeInHierarchy) OnDisable(mb);
                Gone(c);
                c.gameObject.components.Remove(c);
            }
        }

        static void Gone(Component c)
        {
            // As in Unity, OnDestroy reaches only a script that has woken.
            if (c is MonoBehaviour woken && woken.awoken) Call(woken, "OnDestroy");
            c.destroyed = true;
            components.Remove(c);
            if (c is MonoBehaviour mb)
            {
                pendingStarts.Remove(mb);
                invokes.RemoveAll(i => i.owner == (object)mb);
                StopCoroutines(mb, null);
            }
        }

        internal static void KeepOnLoad(Object obj)
        {
            GameObject go = obj is Component c ? c.gameObject : (GameObject)obj;
            while (go.transform.parent != null) go = go.transform.parent.gameObject;
            go.kept = true;
        }

        static bool Kept(GameObject go)
        {
            for (Transform t = go.transform; t != null; t = t.parent) if (t.gameObject.kept) return true;
            return false;
        }

        // ---- scenes and prefabs ----

        internal static void RequestLoad(string scene)
        {
            if (!scenes.ContainsKey(scene)) throw new ArgumentException("Scene '" + scene + "' couldn't be loaded because it has not been added to the build settings");
            pendingScene = scene;
        }

        static void LoadNow(string scene)
        {
            foreach (GameObject go in objects.Where(o => !Kept(o) && o.transform.parent == null).ToList()) DestroyNow(go);
            Time.levelTime = 0;
            ActiveScene = scene;
            Write("Loaded scene " + scene);
            pendingAwake = new List<MonoBehaviour>();
            try { scenes[scene](); }
            finally
            {
                var toWake = pendingAwake;
                pendingAwake = null;
                foreach (MonoBehaviour mb in toWake) if (mb.gameObject.activeInHierarchy) Awake(mb);
            }
            SceneManager.RaiseLoaded(scene);
            RunPendingStarts();
        }

        internal static GameObject LoadPrefab(string path)
        {
            if (prefabs.TryGetValue(path, out GameObject prefab)) return prefab;
            if (!prefabBuilders.TryGetValue(path, out var build)) return null;
            buildingAsset = true;
            try { prefab = build(); } finally { buildingAsset = false; }
            return prefabs[path] = prefab;
        }

        internal static T Instantiate<T>(T original) where T : Object
        {
            GameObject source = original is Component oc ? oc.gameObject : original as GameObject;
            var map = new Dictionary<Object, Object>();
            CloneTree(source, map);
            foreach (var pair in map.ToList())
                if (pair.Key is Component from && !(from is Transform)) CopyFields(from, (Component)pair.Value, map);
            foreach (Object clone in map.Values)
                if (clone is MonoBehaviour mb) Wake(mb);
            return (T)map[original];
        }

        static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map, bool root = true)
        {
            var copy = new GameObject(root ? source.name + "(Clone)" : source.name) { active = source.active };
            map[source] = copy;
            map[source.transform] = copy.transform;
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.rotation = source.transform.rotation;
            copy.transform.localScale = source.transform.localScale;
            foreach (Component c in source.components.Where(c => !(c is Transform)))
            {
                var clone = (Component)Activator.CreateInstance(c.GetType(), true);
                clone.gameObject = copy;
                copy.components.Add(clone);
                components.Add(clone);
                map[c] = clone;
            }
            foreach (Transform child in source.transform.children)
                CloneTree(child.gameObject, map, false).transform.SetParent(copy.transform, false);
            return copy;
        }

        /// <summary>
        /// Every instance field is copied, private ones included. Unity's Instantiate carries over
        /// only serialized fields (public or marked SerializeField), so a private runtime value the
        /// original holds reaches the clone here but not in Unity.
        /// </summary>
        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            for (Type t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    f.SetValue(to, Remap(f.GetValue(from), map));
        }

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                case Object obj when map.TryGetValue(obj, out Object mapped): return mapped;
                case UnityEventBase ev: return ev.CloneFor(map);
                case Object[] array:
                    var copy = (Object[])array.Clone();
                    for (int i = 0; i < copy.Length; i++) copy[i] = (Object)Remap(copy[i], map);
                    return copy;
                // A List, a plain class or any other reference that is neither a
                // UnityEngine.Object nor an Object array is handed over as the same instance, so
                // clone and original share it. Unity copies serialized lists and nested
                // serializable classes and remaps the references inside them.
                default: return value;
            }
        }

        // ---- messages, invokes and coroutines ----

        internal static MethodInfo FindMethod(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out MethodInfo found)) return found;
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == 0);
                if (found != null) break;
            }
            return methods[(type, name)] = found;
        }

        static void Call(MonoBehaviour mb, string message)
        {
            MethodInfo m = FindMethod(mb.GetType(), message);
            if (m != null) Guard(() => m.Invoke(mb, null));
        }

        /// <summary>Runs a script callback; an exception is logged and the frame goes on.</summary>
        internal static void Guard(Action action)
        {
            try { action(); }
            catch (Exception e)
            {
                while (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
                string text = e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace;
                Errors.Add(text);
                Write(text);
            }
        }

        internal static void Write(string line)
        {
            Log.Add(line);
            Output?.Invoke(line);
        }

        internal static void AddInvoke(MonoBehaviour mb, string method, float delay, float rate)
        {
            if (FindMethod(mb.GetType(), method) == null)
            {
                Debug.LogWarning("Trying to Invoke method: " + mb.GetType().Name + "." + method + " couldn't be called.");
                return;
            }
            invokes.Add(new InvokeEntry { owner = mb, method = method, due = Time.scaledTime + delay, rate = rate, frame = Time.frameCount });
        }

        internal static bool IsInvoking(MonoBehaviour mb, string method) => invokes.Any(i => i.owner == (object)mb && i.method == method);

        internal static void CancelInvoke(MonoBehaviour mb, string method) =>
            invokes.RemoveAll(i => i.owner == (object)mb && (method == null || i.method == method));

        static void RunInvokes()
        {
            foreach (InvokeEntry entry in invokes.OrderBy(i => i.due).ToList())
            {
                while (invokes.Contains(entry) && entry.due <= Time.scaledTime && entry.frame < Time.frameCount && !entry.owner.destroyed)
                {
                    if (entry.rate > 0) entry.due += entry.rate;
                    else invokes.Remove(entry);
                    Call(entry.owner, entry.method);
                    if (entry.rate <= 0) break;
                }
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string name)
        {
            var co = new Coroutine { owner = owner, routine = routine, name = name };
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogWarning("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                co.done = true;
                return co;
            }
            Advance(co);
            if (!co.done) coroutines.Add(co);
            return co;
        }

        static void Advance(Coroutine co)
        {
            bool more = false;
            Guard(() => more = co.routine.MoveNext());
            if (!more) { co.done = true; return; }
            co.wait = co.routine.Current;
            co.yieldFrame = Time.frameCount;
            co.fixedStep = fixedSteps;
            if (co.wait is WaitForSeconds w) co.resumeAt = Time.scaledTime + w.seconds;
            else if (co.wait is WaitForSecondsRealtime r) co.resumeAt = Time.realTime + r.seconds;
        }

        static bool Ready(Coroutine co, bool fixedPhase)
        {
            switch (co.wait)
            {
                case WaitForFixedUpdate _: return fixedPhase && fixedSteps > co.fixedStep;
                case WaitForSeconds _: return !fixedPhase && Time.scaledTime >= co.resumeAt;
                case WaitForSecondsRealtime _: return !fixedPhase && Time.realTime >= co.resumeAt;
                case WaitUntil u:
                    if (fixedPhase || co.yieldFrame >= Time.frameCount) return false;
                    bool ok = false;
                    Guard(() => ok = u.predicate());
                    return ok;
                case Coroutine other: return !fixedPhase && other.done;
                default: return !fixedPhase && co.yieldFrame < Time.frameCount;
            }
        }

        static void RunCoroutines(bool fixedPhase)
        {
            foreach (Coroutine co in coroutines.ToList())
            {
                if (co.done || co.owner.destroyed || !Ready(co, fixedPhase)) continue;
                Advance(co);
            }
            coroutines.RemoveAll(c => c.done);
        }

        internal static void StopCoroutines(MonoBehaviour owner, string name)
        {
            foreach (Coroutine co in coroutines.Where(c => c.owner == (object)owner && (name == null || c.name == name)))
                co.done = true;
        }
    }
}
