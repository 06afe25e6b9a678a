// Stand-in for Unity's UnityEngine: Object, GameObject, Component, Behaviour, MonoBehaviour and
// Transform, with the members the game scripts call. There is no hierarchy of parents.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Imitates Unity's core objects for the game scripts. A destroyed flag makes an object compare
    /// equal to null. A GameObject made outside prefab building registers with Engine, and creating
    /// components, cloning, destroying and activating all go through Engine.
    /// </summary>
    public class Object
    {
        internal bool destroyed;

        public virtual string name { get; set; }

        static bool IsNull(Object o) => ReferenceEquals(o, null) || o.destroyed;
        public static implicit operator bool(Object o) => !IsNull(o);
        public static bool operator ==(Object a, Object b) => IsNull(a) ? IsNull(b) : !IsNull(b) && ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object o) => o is Object other ? this == other : o == null && IsNull(this);
        public override int GetHashCode() => base.GetHashCode();

        internal Object Copy() => (Object)MemberwiseClone();

        /// <summary>
        /// Only a GameObject can be cloned here, and any other Object fails the cast, unlike Unity,
        /// which also clones a component together with its object.
        /// </summary>
        public static T Instantiate<T>(T original) where T : Object => (T)(Object)Engine.Clone((GameObject)(Object)original);

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            var copy = Engine.Clone((GameObject)(Object)original);
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            return (T)(Object)copy;
        }

        /// <summary>The object goes at the end of the frame; null is ignored.</summary>
        public static void Destroy(Object obj)
        {
            // Only GameObjects are queued and a component passed in is ignored, unlike Unity,
            // which removes that component.
            if (obj is GameObject go && go) Engine.pendingDestroy.Add(go);
        }

        /// <summary>Every live object of that type in the running scene.</summary>
        public static T[] FindObjectsOfType<T>() where T : Object =>
            Engine.Solid().SelectMany(go => go.components.Prepend<Object>(go)).OfType<T>().ToArray();

        public static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? (target as Component)?.gameObject;
            if (go) go.keep = true;
        }
    }

    public sealed class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        internal bool prefab, keep;
        bool active = true;

        public string tag = "Untagged";
        public int layer;
        public Transform transform { get; internal set; }

        public GameObject(string name)
        {
            this.name = name;
            prefab = Engine.makingPrefab;
            transform = AddComponent<Transform>();
            if (!prefab) Engine.objects.Add(this);
        }

        public bool activeSelf => active;
        public bool activeInHierarchy => active && !destroyed;

        /// <summary>Awake runs at once, unless the object is a prefab or inactive.</summary>
        public T AddComponent<T>() where T : Component
        {
            var c = (T)Activator.CreateInstance(typeof(T), true);
            c.gameObject = this;
            components.Add(c);
            if (!prefab && active && c is MonoBehaviour mb) Engine.Awake(mb);
            return c;
        }

        public T GetComponent<T>() where T : class
        {
            foreach (var c in components)
                if (c is T t && !c.destroyed) return t;
            return null;
        }

        public void SetActive(bool value)
        {
            if (value == active) return;
            if (!value) Engine.SendAll(this, "OnDisable", mb => mb.enabled);
            active = value;
            if (value && !prefab)
                foreach (var c in components.ToArray())
                    if (c is MonoBehaviour mb) Engine.Awake(mb);
        }

        /// <summary>An active object of the running scene with that name, or null.</summary>
        public static GameObject Find(string name)
        {
            foreach (var go in Engine.objects)
                if (go.name == name && go.activeInHierarchy) return go;
            return null;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag { get => gameObject.tag; set => gameObject.tag = value; }
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public T GetComponent<T>() where T : class => gameObject.GetComponent<T>();
        /// <summary>Objects have no children here, so only the object itself is searched.</summary>
        public T GetComponentInChildren<T>() where T : class => gameObject.GetComponent<T>();
    }

    public class Behaviour : Component
    {
        bool isEnabled = true;

        public bool enabled
        {
            get => isEnabled;
            // Setting true sends nothing here, unlike Unity, which calls OnEnable when a behaviour
            // is enabled on an active object.
            set
            {
                if (isEnabled && !value && this is MonoBehaviour mb && gameObject.activeInHierarchy)
                    Engine.Send(mb, "OnDisable");
                isEnabled = value;
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);
    }

    public class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal float resumeAt;
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    public class Transform : Component
    {
        public Vector3 position;
        public Quaternion rotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        /// <summary>Moves in local space, along the object's own axes.</summary>
        public void Translate(Vector3 translation) => position += rotation * translation;
        public void Rotate(Vector3 eulers) => rotation = rotation * Quaternion.Euler(eulers.x, eulers.y, eulers.z);
        public void Rotate(float x, float y, float z) => Rotate(new Vector3(x, y, z));
    }
}
