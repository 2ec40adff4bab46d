// Stand-in for the Unity engine (not the engine): objects, components, the scene's object list and
// a player loop that a host program calls. Only what the game's scripts call is here.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public class Object
    {
        internal bool destroyed;
        public virtual string name { get; set; }

        // A destroyed object compares equal to null, as in the engine.
        public static implicit operator bool(Object o) => !(o is null) && !o.destroyed;
        public static bool operator ==(Object a, Object b) => a ? (bool)b && ReferenceEquals(a, b) : !b;
        public static bool operator !=(Object a, Object b) => !(a == b);

        public static T[] FindObjectsOfType<T>() where T : Object =>
            GameObject.all.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).ToArray();
        public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();

        /// <summary>
        /// Destroys at once, with children and components, unlike Unity, which delays destruction
        /// until after the current frame's update.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (obj is GameObject g)
            {
                foreach (var child in g.transform.children.ToArray()) Destroy(child.gameObject);
                g.transform.parent = null;
                GameObject.all.Remove(g);
                g.components.ForEach(c => c.destroyed = true);
            }
            else if (obj is Component c) c.gameObject.components.Remove(c);
            obj.destroyed = true;
        }

        public static void DestroyImmediate(Object obj) => Destroy(obj);

        /// <summary>A copy of the object with its children and components; the copy is awake at once.</summary>
        public static GameObject Instantiate(GameObject original)
        {
            var copy = Copy(original, null);
            PlayerLoop.Awake(copy.GetComponentsInChildren<MonoBehaviour>());
            return copy;
        }

        /// <summary>
        /// Copies the local position into a parentless copy, unlike Unity's Instantiate, which
        /// keeps the original's world position; cloned fields still point at the original's
        /// objects, where Unity points references inside the copied hierarchy at the copies.
        /// </summary>
        static GameObject Copy(GameObject original, Transform parent)
        {
            var copy = new GameObject(original.name) { layer = original.layer, active = original.active };
            var t = copy.transform;
            t.parent = parent;
            t.localPosition = original.transform.localPosition;
            t.localScale = original.transform.localScale;
            t.eulerAngles = original.transform.eulerAngles;
            foreach (var c in original.components.Where(c => !(c is Transform)))
            {
                var k = (Component)c.MemberwiseClone();
                k.gameObject = copy;
                if (k is MonoBehaviour m) m.awoken = m.started = false;
                copy.components.Add(k);
            }
            foreach (var child in original.transform.children) Copy(child.gameObject, t);
            return copy;
        }
    }

    public class GameObject : Object
    {
        internal static List<GameObject> all = new List<GameObject>();
        internal List<Component> components = new List<Component>();
        internal bool active = true;
        public Transform transform { get; }
        public int layer;

        public GameObject(string name, params Type[] types)
        {
            this.name = name;
            transform = (Transform)AddComponent(typeof(Transform));
            all.Add(this);
            foreach (var type in types) AddComponent(type);
        }

        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        public void SetActive(bool value) => active = value;

        /// <summary>
        /// The new component is not awoken here but at the next Frame or Instantiate, unlike Unity,
        /// where AddComponent on an active object runs Awake at once.
        /// </summary>
        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type);
            c.gameObject = this;
            components.Add(c);
            return c;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public T GetComponentInChildren<T>() => GetComponentsInChildren<T>().FirstOrDefault();
        public T[] GetComponentsInChildren<T>() =>
            activeInHierarchy ? components.OfType<T>().Concat(transform.children.SelectMany(c => c.gameObject.GetComponentsInChildren<T>())).ToArray() : new T[0];

        public static GameObject Find(string name) => all.FirstOrDefault(g => g.name == name && g.activeInHierarchy);

        /// <summary>Calls the named method on every component of an active object, by reflection.</summary>
        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            if (!activeInHierarchy) return;
            bool received = false;
            foreach (var c in components.ToArray())
            {
                var method = PlayerLoop.Method(c, methodName);
                if (method == null) continue;
                method.Invoke(c, method.GetParameters().Length == 0 ? null : new[] { value });
                received = true;
            }
            if (!received && options == SendMessageOptions.RequireReceiver) Debug.Log("SendMessage " + methodName + " has no receiver");
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
        public T[] GetComponentsInChildren<T>() => gameObject.GetComponentsInChildren<T>();
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;
    }

    public class Transform : Component
    {
        Transform _parent;
        internal List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        // Each transform keeps its own angles; the stand-in does not compose parents' rotations.
        public Vector3 eulerAngles;

        public Transform parent
        {
            get => _parent;
            set { _parent?.children.Remove(this); _parent = value; value?.children.Add(this); }
        }

        /// <summary>
        /// Adds the parent's position only, unlike Unity, which also applies the parents' rotation
        /// and scale.
        /// </summary>
        public Vector3 position
        {
            get => parent == null ? localPosition : parent.position + localPosition;
            set => localPosition = parent == null ? value : value - parent.position;
        }

        public Quaternion localRotation { get => new Quaternion { eulerAngles = eulerAngles }; set => eulerAngles = value.eulerAngles; }
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
    }

    /// <summary>The host's side of the engine: loads a new scene and runs frames.</summary>
    public static class PlayerLoop
    {
        public static void Clear()
        {
            GameObject.all.ForEach(g => g.destroyed = true);
            GameObject.all.Clear();
        }

        /// <summary>One frame: Awake and Start once, then Update and LateUpdate, on active behaviours.</summary>
        public static void Frame()
        {
            var live = GameObject.FindObjectsOfType<MonoBehaviour>();
            Awake(live);
            foreach (var b in live.Where(b => b.enabled && !b.started)) { b.started = true; Call(b, "Start"); }
            foreach (var step in new[] { "Update", "LateUpdate" })
                foreach (var b in live.Where(b => b && b.enabled && b.gameObject.activeInHierarchy)) Call(b, step);
        }

        internal static void Awake(MonoBehaviour[] behaviours)
        {
            foreach (var b in behaviours.Where(b => !b.awoken)) { b.awoken = true; Call(b, "Awake"); }
        }

        static void Call(MonoBehaviour b, string name) => Method(b, name)?.Invoke(b, null);

        // Looks up the class chain, since a private method of a base class is not seen on its subclass.
        internal static MethodInfo Method(object target, string name)
        {
            for (var type = target.GetType(); type != null; type = type.BaseType)
            {
                var method = type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length <= 1);
                if (method != null) return method;
            }
            return null;
        }
    }
}
