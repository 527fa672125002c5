// Stand-in for Unity's player loop: object lifetime (Awake, OnEnable, Start, OnDisable,
// OnDestroy), the frame (FixedUpdate, Update, LateUpdate, OnGUI), coroutines, Invoke, Instantiate's
// deep copy, Destroy at the end of the frame, and scene loads. A start program calls Frame().
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal class Timer { public float at; public Action run; }

        internal static readonly List<GameObject> gameObjects = new List<GameObject>();
        internal static readonly List<Object> destroyQueue = new List<Object>();
        internal static readonly List<Timer> timers = new List<Timer>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<Component> pendingAwake = new List<Component>();
        static readonly HashSet<Component> awoken = new HashSet<Component>();
        static readonly HashSet<Component> started = new HashSet<Component>();
        static readonly List<Component> pendingStart = new List<Component>();
        static int deferDepth;
        static float fixedAccumulator;

        /// <summary>While true, new GameObjects are prefabs: kept out of the scene and never woken.</summary>
        public static bool buildingAssets;
        /// <summary>The length of one frame in unscaled seconds.</summary>
        public static float frameTime = 1f / 60f;
        /// <summary>Set by Application.Quit.</summary>
        public static bool quitRequested;

        /// <summary>Runs one frame of the game.</summary>
        public static void Frame()
        {
            // Each frame lasts exactly frameTime unscaled seconds here, where Unity measures the
            // real time between frames, so runs repeat step for step.
            Time.BeginFrame(frameTime);
            Input.BeginFrame();
            RunStarts();
            fixedAccumulator += Time.deltaTime;
            // Catch-up steps have no upper bound here, unlike Unity, which caps the time fed to
            // them with Time.maximumDeltaTime, so one long frameTime can run many FixedUpdates in
            // a row.
            while (fixedAccumulator >= Time.fixedDeltaTime && Time.fixedDeltaTime > 0f)
            {
                fixedAccumulator -= Time.fixedDeltaTime;
                Time.inFixedStep = true;
                Broadcast("FixedUpdate");
                Physics2D.Step(Time.fixedDeltaTime);
                Time.inFixedStep = false;
            }
            Broadcast("Update");
            RunTimers();
            RunCoroutines(false);
            Broadcast("LateUpdate");
            Broadcast("OnGUI");
            RunCoroutines(true);
            FlushDestroyed();
            SceneManagement.SceneManager.FinishLoad();
        }

        /// <summary>Defers Awake and OnEnable of what is created inside until all of it stands.</summary>
        public static void Build(Action build)
        {
            deferDepth++;
            try { build(); }
            finally { deferDepth--; }
            if (deferDepth == 0) FlushAwake();
        }

        // Components by their exact type, so a search by type reads only the lists that match.
        static readonly Dictionary<Type, List<Component>> byType = new Dictionary<Type, List<Component>>();
        static readonly Dictionary<Type, List<Component>[]> matching = new Dictionary<Type, List<Component>[]>();

        internal static void Register(Component c)
        {
            if (!byType.TryGetValue(c.GetType(), out List<Component> list))
            {
                byType[c.GetType()] = list = new List<Component>();
                matching.Clear();
            }
            list.Add(c);
        }

        internal static IEnumerable<Object> LiveObjects(Type type)
        {
            if (type == typeof(GameObject) || type == typeof(Object))
                foreach (GameObject go in gameObjects.ToArray())
                    if (!go.destroyed && go.live) yield return go;
            if (!matching.TryGetValue(type, out List<Component>[] lists))
                matching[type] = lists = byType.Where(p => type.IsAssignableFrom(p.Key)).Select(p => p.Value).ToArray();
            foreach (List<Component> list in lists)
                foreach (Component c in list.ToArray())
                    if (!c.destroyed && c.gameObject.live) yield return c;
        }

        // ---- messages ----
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        internal static MethodInfo Find(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out MethodInfo m)) return m;
            for (Type t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(x => x.Name == name && x.GetParameters().Length <= 1)
                    .OrderBy(x => x.GetParameters().Length).FirstOrDefault();
            methods[(type, name)] = m;
            return m;
        }

        /// <summary>Calls a message on a component; returns whether it has one.</summary>
        internal static bool Call(Component c, string name, object arg = null)
        {
            MethodInfo m = Find(c.GetType(), name);
            if (m == null) return false;
            try
            {
                object[] args = m.GetParameters().Length == 1 ? new[] { arg } : null;
                object result = m.Invoke(c, args);
                if (result is IEnumerator e && c is MonoBehaviour mb) mb.StartCoroutine(e);
            }
            catch (TargetInvocationException ex) { Debug.LogException(ex.InnerException); }
            catch (ArgumentException ex) { Debug.LogException(ex); }
            return true;
        }

        /// <summary>Calls a named method with no argument or one, as an inspector-hooked event does.</summary>
        internal static void CallMethod(Object target, string name, object arg)
        {
            MethodInfo m = target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == (arg == null ? 0 : 1));
            if (m == null) { Debug.LogError(target.GetType().Name + " has no method " + name); return; }
            try { m.Invoke(target, arg == null ? null : new[] { arg }); }
            catch (TargetInvocationException ex) { Debug.LogException(ex.InnerException); }
        }

        static void Broadcast(string message)
        {
            foreach (GameObject go in gameObjects.ToArray())
            {
                if (go.destroyed || !go.live) continue;
                foreach (Component c in go.components.ToArray())
                    if (c is Behaviour b && b.enabled && !c.destroyed && go.live && started.Contains(c)
                        && Find(c.GetType(), message) != null)
                        Call(c, message);
            }
        }

        /// <summary>Starts what has woken, in the order it woke (so the player a StateSaver makes in
        /// its Awake starts before the level scripts woken after it), and what those Starts make.</summary>
        static void RunStarts()
        {
            for (int i = 0; i < pendingStart.Count; i++)
            {
                Component c = pendingStart[i];
                if (c.destroyed) pendingStart.RemoveAt(i--);
                else if (c is Behaviour b && b.enabled && c.gameObject.live && started.Add(c))
                {
                    pendingStart.RemoveAt(i--);
                    Call(c, "Start");
                }
            }
        }

        // ---- lifetime ----
        /// <summary>As Unity's serializer does, a serialized field of the scripts is never null:
        /// strings are empty, arrays and lists empty, serializable classes made.</summary>
        internal static void InitSerialized(object obj, int depth = 0)
        {
            foreach (FieldInfo f in SerializedFields(obj.GetType()))
            {
                if (f.DeclaringType.Assembly == engineAssembly || f.GetValue(obj) != null) continue;
                Type t = f.FieldType;
                object v = null;
                if (t == typeof(string)) v = string.Empty;
                else if (t.IsArray && t.GetArrayRank() == 1) v = Array.CreateInstance(t.GetElementType(), 0);
                else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) v = Activator.CreateInstance(t);
                else if (t.IsClass && t.IsSerializable && !typeof(Object).IsAssignableFrom(t) && !typeof(Delegate).IsAssignableFrom(t)
                    && !typeof(IEnumerable).IsAssignableFrom(t)
                    && !t.IsAbstract && t.GetConstructor(Type.EmptyTypes) != null && depth < 7)
                {
                    // Nesting stops below depth 7 here, where Unity's serializer goes down to a
                    // depth of 10.
                    v = Activator.CreateInstance(t);
                    InitSerialized(v, depth + 1);
                }
                if (v != null) f.SetValue(obj, v);
            }
        }

        internal static void ComponentAdded(Component c)
        {
            InitSerialized(c);
            if (c.gameObject.isAsset) return;
            Register(c);
            if (deferDepth > 0) pendingAwake.Add(c);
            else if (c.gameObject.activeInHierarchy) Wake(c);
        }

        static void Wake(Component c)
        {
            if (c.destroyed || !c.gameObject.live) return;
            if (awoken.Add(c))
            {
                if (c is Behaviour) pendingStart.Add(c);
                Call(c, "Awake");
            }
            if (c is Behaviour b && b.enabled && !c.destroyed && c.gameObject.live) Call(c, "OnEnable");
        }

        static void FlushAwake()
        {
            while (pendingAwake.Count > 0)
            {
                Component[] batch = pendingAwake.ToArray();
                pendingAwake.Clear();
                foreach (Component c in batch) if (!awoken.Contains(c)) Wake(c);
            }
        }

        static IEnumerable<GameObject> Subtree(GameObject go)
        {
            yield return go;
            foreach (Transform child in go.transform.children.ToArray())
                foreach (GameObject g in Subtree(child.gameObject)) yield return g;
        }

        internal static void ActiveChanged(GameObject root, bool nowActive)
        {
            foreach (GameObject go in Subtree(root).ToArray())
            {
                if (!go.activeSelf) continue;
                foreach (Component c in go.components.ToArray())
                {
                    if (nowActive) { if (deferDepth > 0) pendingAwake.Add(c); else Wake(c); }
                    else if (c is Behaviour b && b.enabled && awoken.Contains(c))
                    {
                        StopCoroutines(c);
                        Call(c, "OnDisable");
                    }
                }
            }
        }

        internal static void EnabledChanged(Behaviour b, bool enabled)
        {
            if (enabled) Wake(b);
            else if (awoken.Contains(b)) Call(b, "OnDisable");
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject go)
            {
                foreach (GameObject g in Subtree(go).Reverse().ToArray())
                {
                    foreach (Component c in g.components.ToArray()) DestroyComponent(c);
                    g.destroyed = true;
                    gameObjects.Remove(g);
                }
                go.transform.parentT?.children.Remove(go.transform);
            }
            else if (obj is Component c) { DestroyComponent(c); c.gameObject.components.Remove(c); }
            else obj.destroyed = true;
        }

        static void DestroyComponent(Component c)
        {
            if (c.destroyed) return;
            StopCoroutines(c);
            if (awoken.Contains(c))
            {
                if (c is Behaviour b && b.enabled && c.gameObject.live) Call(c, "OnDisable");
                Call(c, "OnDestroy");
            }
            c.destroyed = true;
            if (byType.TryGetValue(c.GetType(), out List<Component> list)) list.Remove(c);
            awoken.Remove(c);
            started.Remove(c);
            Physics2D.Forget(c);
        }

        static void FlushDestroyed()
        {
            while (destroyQueue.Count > 0)
            {
                Object[] batch = destroyQueue.ToArray();
                destroyQueue.Clear();
                foreach (Object o in batch) DestroyNow(o);
            }
        }

        /// <summary>Destroys every scene object that DontDestroyOnLoad does not keep.</summary>
        internal static void ClearScene()
        {
            FlushDestroyed();
            foreach (GameObject go in gameObjects.ToArray())
                if (!go.destroyed && !go.isAsset && go.transform.parent == null && !go.keepOnLoad) DestroyNow(go);
            // Every pending Invoke is dropped, including those of objects kept by
            // DontDestroyOnLoad, which Unity leaves running across a scene load.
            timers.RemoveAll(t => true);
        }

        internal static List<GameObject> Survivors()
        {
            return gameObjects.Where(g => !g.destroyed && !g.isAsset && g.transform.parent == null).ToList();
        }

        // ---- timers and coroutines ----
        static void RunTimers()
        {
            foreach (Timer t in timers.ToArray())
            {
                if (Time.time < t.at) continue;
                timers.Remove(t);
                try { t.run(); }
                catch (Exception ex) { Debug.LogException(ex is TargetInvocationException ? ex.InnerException : ex); }
            }
        }

        internal static void StopCoroutines(Component owner)
        {
            foreach (Coroutine co in coroutines.Where(c => c.owner == owner).ToArray()) co.done = true;
            coroutines.RemoveAll(c => c.owner == owner);
            timers.RemoveAll(t => t.run.Target is InvokeCall ic && ic.owner == owner);
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.done) continue;
                object w = co.waitingFor;
                if (endOfFrame != (w is WaitForEndOfFrame)) continue;
                if (w is WaitForSeconds ws && Time.time < co.resumeAt) continue;
                if (w is Coroutine inner && !inner.done) continue;
                if (co.startedFrame == Time.frameCount && !endOfFrame) continue;
                Step(co);
            }
            coroutines.RemoveAll(c => c.done);
        }

        internal static void Step(Coroutine co)
        {
            co.startedFrame = Time.frameCount;
            while (!co.done)
            {
                IEnumerator top = co.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception ex) { Debug.LogException(ex); co.done = true; break; }
                if (!more)
                {
                    co.stack.Pop();
                    if (co.stack.Count == 0) co.done = true;
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested) { co.stack.Push(nested); continue; }
                if (y is Coroutine c && c.done) continue;
                co.waitingFor = y;
                if (y is WaitForSeconds ws) co.resumeAt = Time.time + ws.seconds;
                return;
            }
        }

        internal class InvokeCall
        {
            public MonoBehaviour owner;
            public string method;
            public void Run()
            {
                if (owner == null) return;
                Call(owner, method);
            }
        }

        // ---- Instantiate ----
        internal static GameObject Clone(GameObject src, Transform parent, Vector3? position = null, Quaternion? rotation = null)
        {
            var map = new Dictionary<object, object>();
            GameObject copy = null;
            Build(() =>
            {
                bool wasAssets = buildingAssets;
                buildingAssets = false;
                try { copy = CloneTree(src, map); }
                finally { buildingAssets = wasAssets; }
                foreach (var pair in map.ToArray())
                    if (pair.Key is Component c) CopyFields(c, (Component)pair.Value, map);
                copy.name = src.name + "(Clone)";
                copy.transform.localPosition = src.transform.localPosition;
                copy.transform.localRotation = src.transform.localRotation;
                if (parent != null) copy.transform.SetParent(parent, false);
                if (position.HasValue) copy.transform.position = position.Value;
                if (rotation.HasValue) copy.transform.rotation = rotation.Value;
                foreach (var pair in map) if (pair.Value is Component c) pendingAwake.Add(c);
            });
            return copy;
        }

        static GameObject CloneTree(GameObject src, Dictionary<object, object> map)
        {
            var go = new GameObject(src.name, src.transform.GetType());
            go.tag = src.tag;
            go.layer = src.layer;
            go.isStatic = src.isStatic;
            go.activeSelfFlag = src.activeSelfFlag;
            map[src] = go;
            map[src.transform] = go.transform;
            go.transform.localPosition = src.transform.localPosition;
            go.transform.localRotation = src.transform.localRotation;
            go.transform.localScale = src.transform.localScale;
            foreach (Component c in src.components)
            {
                if (c is Transform || c.destroyed) continue;
                var nc = (Component)Activator.CreateInstance(c.GetType());
                nc.gameObject = go;
                go.components.Add(nc);
                Register(nc);
                map[c] = nc;
            }
            foreach (Transform child in src.transform.children)
            {
                GameObject cc = CloneTree(child.gameObject, map);
                cc.transform.parentT = go.transform;
                go.transform.children.Add(cc.transform);
            }
            return go;
        }

        static readonly object Skip = new object();
        static readonly Assembly engineAssembly = typeof(Engine).Assembly;

        static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (Type t = type; t != null && t != typeof(Component) && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsNotSerialized || f.IsInitOnly && t.Assembly != engineAssembly) continue;
                    if (t.Assembly == engineAssembly || f.IsPublic || f.IsDefined(typeof(SerializeField), false)) yield return f;
                }
        }

        static void CopyFields(object from, object to, Dictionary<object, object> map)
        {
            foreach (FieldInfo f in SerializedFields(from.GetType()))
            {
                object v = CloneValue(f.GetValue(from), map, f.DeclaringType.Assembly == engineAssembly);
                if (v != Skip) f.SetValue(to, v);
            }
        }

        static object CloneValue(object v, Dictionary<object, object> map, bool engineOwned)
        {
            if (v == null || v is string || v.GetType().IsValueType) return v;
            if (v is Object o) return map.TryGetValue(o, out object m) ? m : o;
            if (v is Array a)
            {
                Array na = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++)
                {
                    object e = CloneValue(a.GetValue(i), map, engineOwned);
                    if (e != Skip) na.SetValue(e, i);
                }
                return na;
            }
            Type type = v.GetType();
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var nl = (IList)Activator.CreateInstance(type);
                foreach (object e in (IList)v)
                {
                    object ce = CloneValue(e, map, engineOwned);
                    nl.Add(ce == Skip ? null : ce);
                }
                return nl;
            }
            if (type.IsSerializable && !(v is Delegate) && !(v is IEnumerable))
            {
                object n = type.GetConstructor(Type.EmptyTypes) != null ? Activator.CreateInstance(type)
                    : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
                CopyFields(v, n, map);
                return n;
            }
            return engineOwned ? v : Skip;
        }
    }

    public partial class MonoBehaviour : Behaviour
    {
        public static void print(object message) { Debug.Log(message); }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var co = new Coroutine { owner = this };
            co.stack.Push(routine);
            Engine.coroutines.Add(co);
            Engine.Step(co);
            return co;
        }
        public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
        public Coroutine StartCoroutine(string methodName, object value)
        {
            MethodInfo m = Engine.Find(GetType(), methodName);
            if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
            object result = m.Invoke(this, m.GetParameters().Length == 1 ? new[] { value } : null);
            if (!(result is IEnumerator e)) return null;
            return StartCoroutine(e);
        }

        public void Invoke(string methodName, float time)
        {
            var call = new Engine.InvokeCall { owner = this, method = methodName };
            Engine.timers.Add(new Engine.Timer { at = Time.time + time, run = call.Run });
        }
    }

    public class YieldInstruction { }
    public sealed class Coroutine : YieldInstruction
    {
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal MonoBehaviour owner;
        internal bool done;
        internal object waitingFor;
        internal float resumeAt;
        internal int startedFrame;
    }
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    /// <summary>
    /// Nothing here treats this yield specially: a coroutine that yields it resumes after the next
    /// frame's Update, where Unity resumes it right after the physics step.
    /// </summary>
    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public static class Time
    {
        static float scale = 1f;
        internal static bool inFixedStep;
        static float frameDelta;
        public static float fixedDeltaTime = 0.02f;
        /// <summary>
        /// Inside FixedUpdate this still reads the frame's time, where Unity returns Time.fixedTime
        /// there.
        /// </summary>
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        /// <summary>
        /// Counts simulated unscaled frame time here, not the wall-clock time since startup that
        /// Unity reports.
        /// </summary>
        public static float realtimeSinceStartup { get { return unscaledTime; } }
        public static int frameCount { get; private set; }
        public static float deltaTime { get { return inFixedStep ? fixedDeltaTime : frameDelta; } }
        public static float timeScale { get { return scale; } set { scale = Mathf.Max(0f, value); } }

        internal static void BeginFrame(float dt)
        {
            frameCount++;
            unscaledDeltaTime = dt;
            unscaledTime += dt;
            frameDelta = dt * scale;
            time += frameDelta;
        }
    }
}
