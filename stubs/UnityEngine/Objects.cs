// Stand-in for Unity's object model (UnityEngine): Object, GameObject, Component, Behaviour,
// MonoBehaviour and Transform. Scripts get their messages from Engine (Engine.cs).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        static int nextId;
        readonly int id = ++nextId;
        string objectName;
        internal bool destroyed;

        public virtual string name { get { return objectName; } set { objectName = value; } }

        public int GetInstanceID() => id;

        public override string ToString() => name;

        public static void Destroy(Object obj) => Engine.Destroy(obj);

        public static Object Instantiate(Object original) => Engine.Instantiate(original);

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            Object copy = Engine.Instantiate(original);
            Transform t = (copy as GameObject)?.transform ?? ((Component)copy).transform;
            t.position = position;
            t.rotation = rotation;
            return copy;
        }

        /// <summary>
        /// A child object marks its root here. Unity instead warns that DontDestroyOnLoad only
        /// works for root GameObjects and leaves the object to be unloaded.
        /// </summary>
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? ((Component)target).gameObject;
            Transform root = go.transform;
            while (!(root.parent is null)) root = root.parent;
            root.gameObject.keepOnLoad = true;
        }

        /// <summary>As in Unity, a destroyed object compares equal to null.</summary>
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed, bNull = b is null || b.destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        public override bool Equals(object other) => ReferenceEquals(this, other);

        public override int GetHashCode() => id;
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal readonly bool isAsset;
        internal bool keepOnLoad;
        bool active = true;

        /// <summary>
        /// Any string is accepted here, whereas Unity throws when a tag is set that is not defined
        /// in the Tag Manager.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        public Transform transform { get; }

        public GameObject(string name)
        {
            this.name = name;
            isAsset = Engine.BuildingAsset;
            transform = new Transform();
            Attach(transform);
            if (!isAsset) Engine.objects.Add(this);
        }

        public bool activeSelf => active;

        public bool activeInHierarchy => active && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);

        /// <summary>
        /// Deactivating sends no OnDisable and activating sends no OnEnable, unlike Unity.
        /// </summary>
        public void SetActive(bool value)
        {
            if (active == value) return;
            active = value;
            if (value && !isAsset) Engine.Activated(this);
        }

        void Attach(Component c)
        {
            c.go = this;
            components.Add(c);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            Component c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            if (!isAsset) Engine.Added(c);
            return c;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T[] GetComponents<T>() => components.OfType<T>().ToArray();

        public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();

        /// <summary>This object first, then its children depth first, as Unity orders them.</summary>
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            List<T> found = new List<T>();
            Collect(this, includeInactive, found);
            return found.ToArray();
        }

        static void Collect<T>(GameObject go, bool includeInactive, List<T> found)
        {
            if (!includeInactive && !go.activeInHierarchy) return;
            found.AddRange(go.components.OfType<T>());
            foreach (Transform child in go.transform.children.ToArray())
                Collect(child.gameObject, includeInactive, found);
        }

        public static GameObject Find(string name) =>
            Engine.objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy);

        /// <summary>
        /// A tag that is not defined gives an empty array in this stub, unlike Unity, which throws.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag) =>
            Engine.objects.Where(o => o.tag == tag && o.activeInHierarchy).ToArray();
    }

    public class Component : Object
    {
        internal GameObject go;
        internal bool awoken, started;

        public GameObject gameObject => go;
        public Transform transform => go.transform;
        public string tag => go.tag;
        /// <summary>
        /// Only the getter is overridden, so setting name on a component writes Object's own field,
        /// which this getter never reads, and leaves the GameObject's name unchanged. In Unity,
        /// setting a component's name renames its GameObject.
        /// </summary>
        public override string name => go.name;

        public T GetComponent<T>() => go.GetComponent<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => go.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => go.GetComponentsInChildren<T>(includeInactive);
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// This is a plain field, so toggling it sends no OnEnable or OnDisable as Unity's enabled
        /// property does.
        /// </summary>
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        public void Invoke(string methodName, float time) => Engine.Invoke(this, methodName, time);

        public static void print(object message) => Debug.Log(message);
    }

    public class Transform : Component, IEnumerable
    {
        Vector3 local;
        Quaternion localRot = Quaternion.identity;
        Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();
        Vector3 world;
        Quaternion worldRot;
        bool dirty = true;

        /// <summary>Setting the parent keeps the world pose, as Unity does.</summary>
        public Transform parent
        {
            get { return parentTransform; }
            set
            {
                Vector3 p = position;
                Quaternion r = rotation;
                SetParentRaw(value);
                position = p;
                rotation = r;
            }
        }

        internal void SetParentRaw(Transform value)
        {
            parentTransform?.children.Remove(this);
            parentTransform = value;
            value?.children.Add(this);
            Invalidate();
        }

        /// <summary>The world pose is kept until this transform or one above it changes.</summary>
        void Invalidate()
        {
            if (dirty) return;
            dirty = true;
            foreach (Transform child in children) child.Invalidate();
        }

        void Refresh()
        {
            if (!dirty) return;
            if (parentTransform is null)
            {
                world = local;
                worldRot = localRot;
            }
            else
            {
                parentTransform.Refresh();
                world = parentTransform.world + parentTransform.worldRot * local;
                worldRot = parentTransform.worldRot * localRot;
            }
            dirty = false;
        }

        public Vector3 localPosition { get { return local; } set { local = value; Invalidate(); } }
        public Quaternion localRotation { get { return localRot; } set { localRot = value; Invalidate(); } }

        public Vector3 position
        {
            get { Refresh(); return world; }
            set { localPosition = parentTransform is null ? value : Quaternion.Inverse(parentTransform.rotation) * (value - parentTransform.position); }
        }

        public Quaternion rotation
        {
            get { Refresh(); return worldRot; }
            set { localRotation = parentTransform is null ? value : Quaternion.Inverse(parentTransform.rotation) * value; }
        }

        public void Translate(Vector3 translation) => Translate(translation, Space.Self);
        public void Translate(float x, float y, float z) => Translate(new Vector3(x, y, z), Space.Self);
        public void Translate(float x, float y, float z, Space relativeTo) => Translate(new Vector3(x, y, z), relativeTo);

        public void Translate(Vector3 translation, Space relativeTo)
        {
            position += relativeTo == Space.Self ? rotation * translation : translation;
        }

        public void Rotate(float x, float y, float z) => Rotate(x, y, z, Space.Self);

        public void Rotate(float x, float y, float z, Space relativeTo)
        {
            Quaternion turn = Quaternion.Euler(x, y, z);
            if (relativeTo == Space.Self) localRotation = localRot * turn;
            else rotation = turn * rotation;
        }

        public Vector3 TransformDirection(Vector3 direction) => rotation * direction;

        public void LookAt(Transform target) => rotation = Quaternion.LookRotation(target.position - position);

        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];

        /// <summary>A direct child by name, or null.</summary>
        public Transform FindChild(string childName) => children.FirstOrDefault(c => c.name == childName);

        public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();
    }
}
