// Stand-in for the Unity engine's player loop: scenes, Instantiate, Destroy, messages (Awake, Start,
// FixedUpdate, Update, OnMouseDown/Up, OnParticleCollision, OnLevelWasLoaded), coroutines and the
// fixed frame step. The host (host/) builds the scenes and feeds the input; nothing is rendered.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        public const float FrameTime = 0.02f;

        /// <summary>Builds scene n's objects; Awake and Start follow once it returns.</summary>
        public static Action<int> SceneBuilder;
        /// <summary>What Quit, OpenURL and the service stand-ins did, for the host to show.</summary>
        public static readonly List<string> Events = new List<string>();
        public static readonly List<string> Errors = new List<string>();
        public static bool QuitRequested;
        public static int FrameCount { get; private set; }
        /// <summary>How many scenes have been loaded so far.</summary>
        public static int Loads { get; private set; }

        internal static bool creatingAssets;
        internal static int nextId;
        internal static List<GameObject> sceneObjects = new List<GameObject>();
        internal static List<Component> sceneComponents = new List<Component>();
        static List<MonoBehaviour> pendingStart = new List<MonoBehaviour>();
        static List<Coroutine> coroutines = new List<Coroutine>();
        static List<Object> pendingDestroy = new List<Object>();
        static int pendingLevel = -1, suspendAwake;
        static GameObject pressTarget;
        static readonly Dictionary<(Type, string, int), MethodInfo> messages = new Dictionary<(Type, string, int), MethodInfo>();
        /// <summary>Counts changes to what is in the scene and active, so that lookups can be cached.</summary>
        internal static int version, stamps;
        static int activeVersion = -1;
        static List<GameObject> active;
        static readonly Dictionary<Type, KeyValuePair<int, Array>> found = new Dictionary<Type, KeyValuePair<int, Array>>();

        internal static int NextId() { return ++nextId; }
        internal static double Now { get { return FrameCount * (double)FrameTime; } }

        /// <summary>Forgets every object and setting and starts over with saved data in dataPath.</summary>
        public static void Reset(string dataPath)
        {
            sceneObjects = new List<GameObject>();
            version++;
            sceneComponents = new List<Component>();
            pendingStart = new List<MonoBehaviour>();
            coroutines = new List<Coroutine>();
            pendingDestroy = new List<Object>();
            pendingLevel = -1;
            pressTarget = null;
            FrameCount = 0;
            Loads = 0;
            QuitRequested = false;
            Events.Clear();
            Errors.Clear();
            Input.Clear();
            Application.persistentDataPath = dataPath;
            PlayerPrefs.Load();
            Application.loadedLevel = -1;
            SmartLocalization.LanguageManager.Reset();
            GooglePlayGames.PlayGamesPlatform.Reset();
            Soomla.Store.StoreEvents.Reset();
        }

        /// <summary>Objects created inside this scope are prefabs: outside the scene until instantiated.</summary>
        public static IDisposable AssetScope() { return new Scope(); }

        sealed class Scope : IDisposable
        {
            readonly bool before = creatingAssets;
            public Scope() { creatingAssets = true; }
            public void Dispose() { creatingAssets = before; }
        }

        internal static void Register(GameObject go) { if (!go.isAsset) { sceneObjects.Add(go); version++; } }

        /// <summary>Scene roots in creation order, then depth first; inactive branches skipped.</summary>
        internal static List<GameObject> ActiveObjects()
        {
            if (activeVersion != version)
            {
                active = Roots().SelectMany(go => go.ActiveTree()).ToList();
                activeVersion = version;
            }
            return active;
        }

        /// <summary>The active objects' components of a type; the same array until the scene changes.</summary>
        internal static T[] Active<T>()
        {
            KeyValuePair<int, Array> entry;
            if (!found.TryGetValue(typeof(T), out entry) || entry.Key != version)
                found[typeof(T)] = entry = new KeyValuePair<int, Array>(version, ActiveObjects().SelectMany(go => go.components.OfType<T>()).ToArray());
            return (T[])entry.Value;
        }

        /// <summary>Scene objects without a parent, in creation order.</summary>
        public static List<GameObject> Roots()
        {
            return sceneObjects.Where(go => go.transform.parent == null && !go.destroyed).ToList();
        }

        // ---- lifecycle ----

        internal static void Activate(GameObject go)
        {
            if (go.isAsset || suspendAwake > 0) return;
            foreach (Component c in go.components.ToArray())
                if (go.activeInHierarchy) ActivateComponent(c);
            foreach (Transform child in go.transform.children.ToArray())
                if (child.gameObject.activeInHierarchy) Activate(child.gameObject);
        }

        internal static void ActivateComponent(Component c)
        {
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb == null || c.gameObject.isAsset || suspendAwake > 0) return;
            if (!mb.awoken)
            {
                mb.awoken = true;
                Send(mb, "Awake");
                if (mb.enabled) Send(mb, "OnEnable");
                pendingStart.Add(mb);
            }
            else if (mb.enabled) Send(mb, "OnEnable");
        }

        internal static bool Alive(Component c)
        {
            return !c.destroyed && !c.markedForDestroy && !c.gameObject.markedForDestroy && !c.gameObject.destroyed;
        }

        static void RunPendingStarts()
        {
            bool progress = true;
            while (progress)
            {
                progress = false;
                foreach (MonoBehaviour mb in pendingStart.ToArray())
                {
                    if (mb.destroyed) { pendingStart.Remove(mb); continue; }
                    if (!mb.gameObject.activeInHierarchy || !mb.enabled) continue;
                    pendingStart.Remove(mb);
                    mb.started = true;
                    Send(mb, "Start");
                    progress = true;
                }
            }
        }

        internal static MethodInfo FindMessage(Type type, string name, int parameters)
        {
            var key = (type, name, parameters);
            MethodInfo m;
            if (messages.TryGetValue(key, out m)) return m;
            for (Type t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                     .FirstOrDefault(mi => mi.Name == name && mi.GetParameters().Length == parameters);
            return messages[key] = m;
        }

        /// <summary>Calls the message by name whatever its access; an exception is logged, as the engine does.</summary>
        internal static void Send(MonoBehaviour mb, string message, params object[] args)
        {
            MethodInfo m = FindMessage(mb.GetType(), message, args.Length);
            if (m == null && args.Length > 0) { m = FindMessage(mb.GetType(), message, 0); args = new object[0]; }
            if (m == null) return;
            try { m.Invoke(mb, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
        }

        static void Broadcast(string message, params object[] args)
        {
            foreach (MonoBehaviour mb in sceneComponents.OfType<MonoBehaviour>().ToArray())
                if (mb.started && mb.enabled && Alive(mb) && mb.gameObject.activeInHierarchy) Send(mb, message, args);
        }

        internal static void SendToObject(GameObject go, string message, params object[] args)
        {
            foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToArray())
                if (mb.enabled && Alive(mb) && go.activeInHierarchy) Send(mb, message, args);
        }

        // ---- frames ----

        /// <summary>Sends OnMouseDown and OnMouseUp to the object at the start of the next frame.</summary>
        public static void Press(GameObject target) { pressTarget = target; }

        /// <summary>
        /// Each frame here is exactly one fixed step of FrameTime, and FixedUpdate and Update each
        /// run once in it. In Unity, Update runs once per rendered frame, and FixedUpdate runs as
        /// many times as fixed steps fit into that frame's time, possibly none.
        /// </summary>
        public static void RunFrame()
        {
            FrameCount++;
            RunPendingStarts();
            if (pressTarget != null)
            {
                GameObject target = pressTarget;
                pressTarget = null;
                // Both messages reach the object in the same frame, ahead of FixedUpdate. In
                // Unity, a click sends OnMouseDown in the frame the button goes down and OnMouseUp
                // in the frame it comes up, each during input handling after the physics step.
                SendToObject(target, "OnMouseDown");
                SendToObject(target, "OnMouseUp");
            }
            Broadcast("FixedUpdate");
            ParticleSystem.DeliverCollisions();
            Broadcast("Update");
            RunCoroutines();
            Input.Clear();
            DestroyPending();
            if (pendingLevel >= 0)
            {
                int level = pendingLevel;
                pendingLevel = -1;
                LoadScene(level);
            }
        }

        public static void RunFor(float seconds)
        {
            for (int i = 0; i < Math.Round(seconds / FrameTime); i++) RunFrame();
        }

        internal static void RequestLoad(int level) { pendingLevel = level; }

        /// <summary>Replaces every object not kept by DontDestroyOnLoad with scene n.</summary>
        public static void LoadScene(int level)
        {
            bool first = Application.loadedLevel < 0;
            RunPendingStarts();
            foreach (GameObject root in Roots().Where(go => !go.kept).ToArray()) DestroyNow(root);
            Application.loadedLevel = level;
            Loads++;
            List<GameObject> before = Roots().ToList();
            suspendAwake++;
            try { SceneBuilder(level); }
            finally { suspendAwake--; }
            foreach (GameObject root in Roots().Except(before).ToArray())
                if (root.activeInHierarchy) Activate(root);
            if (!first) SendLevelWasLoaded(level);
        }

        /// <summary>Sent to every active script, including those whose Start is still to come.</summary>
        static void SendLevelWasLoaded(int level)
        {
            foreach (MonoBehaviour mb in sceneComponents.OfType<MonoBehaviour>().ToArray())
                if (mb.awoken && mb.enabled && Alive(mb) && mb.gameObject.activeInHierarchy) Send(mb, "OnLevelWasLoaded", level);
        }

        // ---- instantiate and destroy ----

        internal static Object Instantiate(Object original, Vector3? position, Quaternion? rotation)
        {
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<Object, Object>();
            var pairs = new List<KeyValuePair<Component, Component>>();
            suspendAwake++;
            GameObject copy;
            try
            {
                copy = CloneTree(source, map, pairs);
                foreach (var pair in pairs) CopyFields(pair.Key, pair.Value, map);
            }
            finally { suspendAwake--; }
            copy.name = source.name + "(Clone)";
            if (position.HasValue) copy.transform.position = position.Value;
            if (rotation.HasValue) copy.transform.rotation = rotation.Value;
            if (copy.activeInHierarchy) Activate(copy);
            return map[original];
        }

        static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            var go = src.transform is RectTransform ? new GameObject(src.name, typeof(RectTransform)) : new GameObject(src.name);
            go.tag = src.tag;
            go.layer = src.layer;
            if (!src.activeSelf) go.SetActive(false);
            map[src] = go;
            foreach (Component c in src.components)
            {
                Component clone = c is Transform ? go.transform : (Component)Activator.CreateInstance(c.GetType(), true);
                if (!(c is Transform)) go.Attach(clone);
                map[c] = clone;
                pairs.Add(new KeyValuePair<Component, Component>(c, clone));
            }
            foreach (Transform child in src.transform.children)
                CloneTree(child.gameObject, map, pairs).transform.SetParent(go.transform, false);
            return go;
        }

        /// <summary>
        /// Copies what the engine serializes: every field of its own types, and the public fields of
        /// the game's scripts. References into the copied tree point at the copies.
        /// </summary>
        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            Assembly engine = typeof(Engine).Assembly;
            for (Type t = from.GetType(); t != typeof(Object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // Private and protected fields of the game's scripts are never copied here,
                    // even when marked SerializeField, which Unity's Instantiate does copy; such
                    // fields keep whatever the new instance's field initializers gave them.
                    if (f.IsDefined(typeof(NonSerializedAttribute), false) || f.IsInitOnly || (t.Assembly != engine && !f.IsPublic)) continue;
                    f.SetValue(to, CopyValue(f.GetValue(from), map));
                }
        }

        static object CopyValue(object v, Dictionary<Object, Object> map)
        {
            if (v == null || v is string || v.GetType().IsValueType) return v;
            Object o = v as Object;
            if (o != null) { Object mapped; return map.TryGetValue(o, out mapped) ? mapped : o; }
            Material mat = v as Material;
            if (mat != null) return mat.Clone();
            Array a = v as Array;
            if (a != null)
            {
                Array copy = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) copy.SetValue(CopyValue(a.GetValue(i), map), i);
                return copy;
            }
            if (v is IList && v.GetType().IsGenericType)
            {
                IList copy = (IList)Activator.CreateInstance(v.GetType());
                foreach (object e in (IList)v) copy.Add(CopyValue(e, map));
                return copy;
            }
            // A UnityEvent field comes out as a new empty event, so listeners set on the original
            // are lost. Unity's Instantiate copies the event's persistent listeners.
            if (v is Events.UnityEventBase) return Activator.CreateInstance(v.GetType());
            // Any other reference, such as a dictionary or an instance of one of the game's own
            // classes, ends up shared between the original and the copy. Unity instead copies a
            // class marked Serializable by value, and leaves a field whose type it cannot
            // serialize as the new instance's initializer set it.
            return v;
        }

        internal static void MarkForDestroy(Object obj)
        {
            obj.markedForDestroy = true;
            pendingDestroy.Add(obj);
        }

        static void DestroyPending()
        {
            List<Object> list = pendingDestroy;
            pendingDestroy = new List<Object>();
            foreach (Object o in list)
            {
                if (o.destroyed) continue;
                GameObject go = o as GameObject;
                if (go != null) DestroyNow(go);
                else DestroyComponent((Component)o);
            }
        }

        static void DestroyNow(GameObject go)
        {
            foreach (Transform child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
            go.transform.Detach();
            foreach (Component c in go.components.ToArray()) DestroyComponent(c);
            go.destroyed = true;
            sceneObjects.Remove(go);
            version++;
        }

        static void DestroyComponent(Component c)
        {
            c.destroyed = true;
            if (!(c is Transform)) c.gameObject.components.Remove(c);
            sceneComponents.Remove(c);
            pendingStart.Remove(c as MonoBehaviour);
            version++;
        }

        // ---- coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            var co = new Coroutine { owner = owner, routine = routine, methodName = methodName };
            coroutines.Add(co);
            Step(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner, string methodName)
        {
            foreach (Coroutine co in coroutines.Where(c => ReferenceEquals(c.owner, owner) && (methodName == null || c.methodName == methodName)).ToArray())
            {
                co.done = true;
                coroutines.Remove(co);
            }
        }

        static void Step(Coroutine co)
        {
            bool more;
            try { more = co.routine.MoveNext(); }
            catch (Exception e) { Debug.LogException(e); more = false; }
            if (!more || co.done) { co.done = true; coroutines.Remove(co); return; }
            object current = co.routine.Current;
            co.resumeFrame = FrameCount + 1;
            co.resumeTime = 0;
            co.waitingFor = current as WWW;
            WaitForSeconds wait = current as WaitForSeconds;
            if (wait != null) co.resumeTime = Now + wait.seconds - 1e-6;
        }

        static void RunCoroutines()
        {
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.done) continue;
                if (!Alive(co.owner) || !co.owner.gameObject.activeInHierarchy) { co.done = true; coroutines.Remove(co); continue; }
                if (FrameCount < co.resumeFrame || Now < co.resumeTime) continue;
                if (co.waitingFor != null) co.waitingFor.Wait();
                Step(co);
            }
        }
    }
}
