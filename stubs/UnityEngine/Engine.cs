// Stand-in for the Unity player loop (UnityEngine): Engine runs frames, sends the messages that
// Unity finds by reflection, loads the scenes and prefabs that a host registers, and keeps the
// scheduled Invoke calls and pending destroys. Not part of Unity's API: it is what a host calls.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Collider> colliders = new List<Collider>();
        internal static readonly List<Rigidbody> bodies = new List<Rigidbody>();

        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly Dictionary<string, Func<GameObject>> prefabBuilders = new Dictionary<string, Func<GameObject>>();
        static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
        static readonly List<(MonoBehaviour target, string method, int frame)> invokes = new List<(MonoBehaviour, string, int)>();
        static readonly List<Object> pendingDestroy = new List<Object>();
        static readonly List<(string scene, LoadSceneMode mode)> pendingLoads = new List<(string, LoadSceneMode)>();
        static readonly List<(AsyncOperation op, string scene)> asyncLoads = new List<(AsyncOperation, string)>();
        static readonly List<MonoBehaviour> pendingAwake = new List<MonoBehaviour>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static int deferAwake, assetDepth;

        internal static int frameCount, levelLoadFrame;
        internal static bool BuildingAsset => assetDepth > 0;

        /// <summary>Every object in the loaded scenes, in the order they were made.</summary>
        public static IReadOnlyList<GameObject> Objects => objects;
        /// <summary>The scenes loaded now, the single-mode one first.</summary>
        public static readonly List<string> LoadedScenes = new List<string>();
        /// <summary>Exceptions thrown by scripts' messages; like Unity, the loop logs them and goes on.</summary>
        public static readonly List<Exception> Errors = new List<Exception>();
        public static bool QuitRequested { get; internal set; }

        public static void RegisterScene(string name, Action build) => scenes[name] = build;

        public static void RegisterPrefab(string path, Func<GameObject> build) => prefabBuilders[Normalize(path)] = build;

        internal static string Normalize(string path) => path.Replace('\\', '/').Trim('/');

        /// <summary>Loads a scene at once in single mode, as pressing Play in the editor does.</summary>
        public static void Load(string scene)
        {
            pendingLoads.Add((scene, LoadSceneMode.Single));
            ProcessLoads();
        }

        /// <summary>Drops every object, scheduled call and pending load: a fresh start for a test.</summary>
        public static void Reset()
        {
            foreach (GameObject go in objects.ToArray()) DestroyNow(go);
            invokes.Clear(); pendingDestroy.Clear(); pendingLoads.Clear(); asyncLoads.Clear(); pendingAwake.Clear();
            LoadedScenes.Clear(); Errors.Clear();
            Physics.Clear();
            Input.Clear();
            QuitRequested = false;
            levelLoadFrame = frameCount;
            Social.Active = new SocialPlatforms.Local();
            GooglePlayGames.PlayGamesPlatform.Instance = null;
            Advertisements.Advertisement.initialized = false;
        }

        public static void Frames(int count)
        {
            for (int i = 0; i < count && !QuitRequested; i++) Frame();
        }

        /// <summary>One frame is one fixed step of Time.deltaTime.</summary>
        public static void Frame()
        {
            frameCount++;
            Input.BeginFrame();
            RunStarts();
            // Each frame here sends FixedUpdate exactly once, just before Update, so the fixed and
            // variable steps stay in lockstep. Unity may run FixedUpdate zero, one or several
            // times per rendered frame.
            Broadcast("FixedUpdate");
            Physics.Step();
            RunInvokes();
            RunStarts();
            Broadcast("Update");
            Broadcast("LateUpdate");
            GUI.BeginFrame();
            Broadcast("OnGUI");
            foreach (Object o in pendingDestroy.ToArray()) DestroyNow(o);
            pendingDestroy.Clear();
            ProcessAsync();
            ProcessLoads();
            Input.EndFrame();
        }

        internal static void Added(Component c)
        {
            if (c is Collider col) colliders.Add(col);
            if (c is Rigidbody body) bodies.Add(body);
            if (!(c is MonoBehaviour mb)) return;
            behaviours.Add(mb);
            if (deferAwake > 0) pendingAwake.Add(mb);
            else if (mb.gameObject.activeInHierarchy) Awake(mb);
        }

        /// <summary>
        /// Activation here only runs an Awake that is still pending. Unity also sends OnEnable when
        /// an object becomes active, but none of the code here ever sends OnEnable or OnDisable.
        /// </summary>
        internal static void Activated(GameObject go)
        {
            foreach (MonoBehaviour mb in go.GetComponentsInChildren<MonoBehaviour>())
                if (deferAwake > 0) pendingAwake.Add(mb);
                else Awake(mb);
        }

        static void Awake(MonoBehaviour mb)
        {
            if (mb.awoken || mb.destroyed) return;
            mb.awoken = true;
            Call(mb, "Awake");
        }

        static void FlushAwake()
        {
            if (deferAwake > 0) return;
            MonoBehaviour[] list = pendingAwake.ToArray();
            pendingAwake.Clear();
            foreach (MonoBehaviour mb in list)
                if (mb.gameObject.activeInHierarchy) Awake(mb);
        }

        static void RunStarts()
        {
            for (int i = 0; i < behaviours.Count; i++)
            {
                MonoBehaviour mb = behaviours[i];
                if (mb.started || !mb.awoken || mb.destroyed || !mb.enabled || !mb.gameObject.activeInHierarchy) continue;
                mb.started = true;
                Call(mb, "Start");
            }
        }

        static void Broadcast(string message)
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (mb.started && mb.enabled && !mb.destroyed && mb.gameObject.activeInHierarchy)
                    Call(mb, message);
        }

        /// <summary>Sends a message with one argument to every awake script on the object.</summary>
        internal static void Send(GameObject go, string message, object argument)
        {
            foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToArray())
                if (mb.awoken && !mb.destroyed) Call(mb, message, argument);
        }

        internal static void Call(MonoBehaviour mb, string message, object argument = null)
        {
            MethodInfo method = Find(mb.GetType(), message);
            if (method == null) return;
            try
            {
                method.Invoke(mb, method.GetParameters().Length == 0 ? null : new[] { argument });
            }
            catch (TargetInvocationException e)
            {
                Exception inner = e.InnerException;
                Errors.Add(inner);
                string where = inner.StackTrace?.Split('\n').FirstOrDefault()?.Trim();
                Console.WriteLine(inner.GetType().Name + ": " + inner.Message + " " + where);
            }
        }

        /// <summary>Finds a message method of any visibility on the type or its bases, as Unity does.</summary>
        static MethodInfo Find(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out MethodInfo found)) return found;
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && found == null; t = t.BaseType)
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length <= 1);
            return methods[(type, name)] = found;
        }

        /// <summary>
        /// Unity times Invoke in seconds of game time. Here the delay is rounded to whole
        /// 0.02-second frames, so a delay of 0.5f runs 25 frames later.
        /// </summary>
        internal static void Invoke(MonoBehaviour target, string method, float time) =>
            invokes.Add((target, method, frameCount + (int)Math.Round(time / Time.deltaTime)));

        static void RunInvokes()
        {
            var due = invokes.Where(i => i.frame <= frameCount).ToList();
            invokes.RemoveAll(i => i.frame <= frameCount);
            foreach (var call in due)
                if (!call.target.destroyed) Call(call.target, call.method);
        }

        internal static void Destroy(Object obj)
        {
            if (!pendingDestroy.Contains(obj)) pendingDestroy.Add(obj);
        }

        /// <summary>
        /// Scripts removed here get no OnDisable or OnDestroy message, unlike Unity, which sends
        /// OnDestroy to scripts as it destroys them.
        /// </summary>
        static void DestroyNow(Object obj)
        {
            if (obj is null || obj.destroyed) return;
            if (obj is GameObject go)
            {
                foreach (Transform child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
                go.transform.SetParentRaw(null);
                foreach (Component c in go.components.ToArray()) DestroyNow(c);
                objects.Remove(go);
                go.destroyed = true;
            }
            else if (obj is Component c)
            {
                c.go.components.Remove(c);
                if (c is MonoBehaviour mb) behaviours.Remove(mb);
                if (c is Collider col) colliders.Remove(col);
                if (c is Rigidbody body) bodies.Remove(body);
                c.destroyed = true;
            }
            else obj.destroyed = true;
        }

        internal static void QueueLoad(string scene, LoadSceneMode mode) => pendingLoads.Add((scene, mode));

        internal static AsyncOperation QueueAsync(string scene)
        {
            AsyncOperation op = new AsyncOperation();
            asyncLoads.Add((op, scene));
            return op;
        }

        /// <summary>An async load reports 0, then 0.9 a frame later, then loads the next frame.</summary>
        static void ProcessAsync()
        {
            foreach (var load in asyncLoads.ToArray())
            {
                if (load.op.progress < 0.9f) { load.op.progress = 0.9f; continue; }
                asyncLoads.Remove(load);
                load.op.progress = 1f;
                pendingLoads.Add((load.scene, LoadSceneMode.Single));
            }
        }

        static void ProcessLoads()
        {
            while (pendingLoads.Count > 0)
            {
                var (scene, mode) = pendingLoads[0];
                pendingLoads.RemoveAt(0);
                if (!scenes.TryGetValue(scene, out Action build))
                {
                    Debug.LogError("Scene '" + scene + "' is not registered");
                    continue;
                }
                if (mode == LoadSceneMode.Single)
                {
                    foreach (GameObject go in objects.ToArray())
                        if (go.transform.parent is null && !go.keepOnLoad) DestroyNow(go);
                    LoadedScenes.Clear();
                    levelLoadFrame = frameCount;
                }
                LoadedScenes.Add(scene);
                deferAwake++;
                try { build(); }
                finally { deferAwake--; }
                FlushAwake();
            }
        }

        internal static GameObject Prefab(string path)
        {
            path = Normalize(path);
            if (prefabs.TryGetValue(path, out GameObject prefab)) return prefab;
            if (!prefabBuilders.TryGetValue(path, out Func<GameObject> build)) return null;
            assetDepth++;
            try { return prefabs[path] = build(); }
            finally { assetDepth--; }
        }

        /// <summary>Deep-copies a GameObject tree and its components' fields; references inside the
        /// tree point to the copies, as in Unity. Awake runs once the whole copy exists.</summary>
        internal static Object Instantiate(Object original)
        {
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            List<(Component from, Component to)> pairs = new List<(Component, Component)>();
            deferAwake++;
            GameObject copy;
            try
            {
                copy = CloneTree(source, null, map, pairs);
                copy.name = source.name + "(Clone)";
                foreach (var (from, to) in pairs) CopyFields(from, to, map);
            }
            finally { deferAwake--; }
            FlushAwake();
            return original is GameObject ? copy : map[original];
        }

        static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map, List<(Component, Component)> pairs)
        {
            GameObject copy = new GameObject(source.name) { tag = source.tag };
            copy.SetActive(source.activeSelf);
            map[source] = copy;
            map[source.transform] = copy.transform;
            copy.transform.SetParentRaw(parent);
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localRotation = source.transform.localRotation;
            foreach (Component c in source.components)
            {
                if (c is Transform) continue;
                Component made = copy.AddComponent(c.GetType());
                map[c] = made;
                pairs.Add((c, made));
            }
            foreach (Transform child in source.transform.children)
                CloneTree(child.gameObject, copy.transform, map, pairs);
            return copy;
        }

        /// <summary>
        /// Every instance field is copied, including private and non-serialized ones, whereas
        /// Unity's Instantiate copies only serialized fields. A plain class instance that is
        /// neither an array nor an IList is shared between the original and the copy, where Unity
        /// would give the copy its own instance of a serializable class.
        /// </summary>
        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            for (Type t = from.GetType(); t != typeof(Component); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    f.SetValue(to, Remap(f.GetValue(from), map));
        }

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o) return map.TryGetValue(o, out Object copy) ? copy : o;
            if (value is Array array)
            {
                Array copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++) copy.SetValue(Remap(array.GetValue(i), map), i);
                return copy;
            }
            if (value is System.Collections.IList list)
            {
                var copy = (System.Collections.IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list) copy.Add(Remap(item, map));
                return copy;
            }
            return value;
        }
    }

    public static class Time
    {
        /// <summary>
        /// This is fixed at 0.02 seconds in every frame and every callback. In Unity, deltaTime
        /// outside FixedUpdate follows the real frame time.
        /// </summary>
        public static float deltaTime => 0.02f;
        public static float timeSinceLevelLoad => (Engine.frameCount - Engine.levelLoadFrame) * deltaTime;
    }

    /// <summary>
    /// The platform property can be set here, whereas Unity's Application.platform is read-only and
    /// reports the player it runs on.
    /// </summary>
    public static class Application
    {
        /// <summary>The desktop player whose part the host plays; a test may set another.</summary>
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.WindowsPlayer;

        public static void Quit()
        {
            Debug.Log("Application.Quit");
            Engine.QuitRequested = true;
        }
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> heldBefore = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();

        public static bool GetKey(KeyCode key) => held.Contains(key);

        /// <summary>True only in the first frame the key is held.</summary>
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);

        /// <summary>The host holds a key until it releases it.</summary>
        public static void Hold(KeyCode key) => held.Add(key);
        public static void Release(KeyCode key) => held.Remove(key);

        internal static void BeginFrame()
        {
            down.Clear();
            down.UnionWith(held.Except(heldBefore));
        }

        internal static void EndFrame()
        {
            heldBefore.Clear();
            heldBefore.UnionWith(held);
        }

        internal static void Clear()
        {
            held.Clear(); heldBefore.Clear(); down.Clear();
        }
    }

    public static class Random
    {
        static System.Random generator = new System.Random();

        /// <summary>Seeds the one generator behind Range and value.</summary>
        public static void InitState(int seed) => generator = new System.Random(seed);

        /// <summary>The top is exclusive; an empty range gives min.</summary>
        public static int Range(int min, int max) => min >= max ? min : generator.Next(min, max);

        /// <summary>The top is inclusive.</summary>
        public static float Range(float min, float max) => min + (max - min) * value;

        public static float value => generator.Next(0, 16777217) / 16777216f;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogWarning(object message) => Console.WriteLine(message);
        public static void LogError(object message) => Console.WriteLine(message);
        /// <summary>
        /// Both Draw methods here draw nothing, whereas Unity draws these lines in the editor's
        /// Scene view.
        /// </summary>
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
    }

    public static class Gizmos
    {
        public static void DrawLine(Vector3 from, Vector3 to) { }
    }
}
