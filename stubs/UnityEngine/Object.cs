// Stands in for the Unity engine (not Unity itself): its object model, only as far as the game's
// scripts and the start program use it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed;

        // A destroyed object compares equal to null, as in Unity.
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = (object)a == null || a.destroyed;
            bool bNull = (object)b == null || b.destroyed;
            return aNull || bNull ? aNull == bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return o != null; }
        public override bool Equals(object o) { return this == o as Object; }
        public override int GetHashCode() { return base.GetHashCode(); }
        internal Object Clone() { return (Object)MemberwiseClone(); }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            // Only game objects are accepted: a component as original throws InvalidCastException
            // here, while Unity clones the component's whole object and returns the matching
            // component.
            GameObject clone = GameObject.Copy((GameObject)original);
            clone.transform.position = position;
            clone.transform.rotation = rotation;
            clone.Wake();
            return clone;
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            // A component as original makes the as cast give null, so Copy throws
            // NullReferenceException, while Unity clones the component's object and returns its
            // copy of that component.
            GameObject clone = GameObject.Copy(original as GameObject);
            clone.Wake();
            return clone as T;
        }

        /// <summary>Destroys a game object at the end of the frame.</summary>
        public static void Destroy(Object obj)
        {
            // Only game objects are accepted: a component throws InvalidCastException here, while
            // Unity's Destroy removes just that component.
            EngineLoop.destroyQueue.Add((GameObject)obj);
        }

        public static Object FindObjectOfType(Type type)
        {
            // Only components are searched, so asking for GameObject gives null here and an empty
            // array from FindObjectsOfType, while Unity also finds game objects.
            return LiveComponents().FirstOrDefault(type.IsInstanceOfType);
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return LiveComponents().OfType<T>().ToArray();
        }

        static IEnumerable<Component> LiveComponents()
        {
            return GameObject.all.Where(go => go.live && go.activeInHierarchy).SelectMany(go => go.components);
        }
    }

    public class GameObject : Object
    {
        internal static List<GameObject> all = new List<GameObject>();
        internal List<Component> components = new List<Component>();
        internal bool prefab;
        public readonly Transform transform;
        public string tag = "Untagged";
        public int layer;
        public bool activeSelf { get; private set; } = true;

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform();
            transform.gameObject = this;
            components.Add(transform);
            all.Add(this);
        }

        internal bool live { get { return !prefab && !destroyed; } }

        public bool activeInHierarchy
        {
            get { return activeSelf && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            // A tag that no live, active object carries gives null here whether or not it is
            // defined, unlike Unity, which throws for an undefined tag.
            return all.Find(go => go.live && go.tag == tag && go.activeInHierarchy);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        Component AddComponent(Type type)
        {
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (GetComponent(r.type) == null)
                    AddComponent(r.type);
            // The new component gets no Awake or OnEnable here, even on a live active object,
            // unlike Unity, which calls Awake and OnEnable during AddComponent in that case.
            Component c = (Component)Activator.CreateInstance(type);
            c.gameObject = this;
            components.Add(c);
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
                if (c is T t)
                    return t;
            return default(T);
        }

        public Component GetComponent(Type type)
        {
            return components.Find(type.IsInstanceOfType);
        }

        public void SetActive(bool value)
        {
            bool was = activeInHierarchy;
            activeSelf = value;
            if (EngineLoop.loaded && live && was != activeInHierarchy)
                Propagate(value);
        }

        internal void Wake()
        {
            if (EngineLoop.loaded && activeInHierarchy)
                Propagate(true);
        }

        /// <summary>
        /// Runs Awake (once) and OnEnable as this object and its active children come alive, and
        /// OnDisable, stopping their coroutines, as they go inactive.
        /// </summary>
        internal void Propagate(bool on)
        {
            foreach (Component c in components.ToArray())
            {
                if (c.running == on)
                    continue;
                c.running = on;
                if (on && !c.awoken)
                {
                    c.awoken = true;
                    c.Send("Awake");
                }
                if (c is MonoBehaviour m)
                {
                    if (!on)
                        m.StopAllCoroutines();
                    if (m.enabled)
                        m.Send(on ? "OnEnable" : "OnDisable");
                }
            }
            foreach (Transform child in transform.children.ToArray())
                if (child.gameObject.activeSelf)
                    child.gameObject.Propagate(on);
        }

        internal void Remove()
        {
            if (activeInHierarchy)
                Propagate(false);
            foreach (Transform child in transform.children.ToArray())
                child.gameObject.Remove();
            foreach (Component c in components)
                c.destroyed = true;
            destroyed = true;
            if (transform.parent != null)
                transform.parent.children.Remove(transform);
            all.Remove(this);
        }

        /// <summary>
        /// Clones a prefab with its children and components; references to the prefab's own parts
        /// point to the clone's.
        /// </summary>
        internal static GameObject Copy(GameObject original)
        {
            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject clone = CopyTree(original, map);
            clone.name = original.name + "(Clone)";
            foreach (Object part in map.Values)
            {
                for (Type t = part.GetType(); t != typeof(Object); t = t.BaseType)
                {
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (f.GetValue(part) is Object value && map.TryGetValue(value, out Object own))
                            f.SetValue(part, own);
                    }
                }
            }
            return clone;
        }

        static GameObject CopyTree(GameObject original, Dictionary<Object, Object> map)
        {
            GameObject go = new GameObject(original.name);
            go.tag = original.tag;
            go.layer = original.layer;
            go.activeSelf = original.activeSelf;
            go.transform.localPosition = original.transform.localPosition;
            go.transform.localRotation = original.transform.localRotation;
            go.transform.localScale = original.transform.localScale;
            map[original] = go;
            map[original.transform] = go.transform;
            foreach (Component c in original.components)
            {
                if (c is Transform)
                    continue;
                Component copy = (Component)c.Clone();
                go.components.Add(copy);
                map[c] = copy;
            }
            foreach (Transform child in original.transform.children)
            {
                Transform t = CopyTree(child.gameObject, map).transform;
                t.parentTransform = go.transform;
                go.transform.children.Add(t);
            }
            return go;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;
        internal bool awoken, running, started;

        public Transform transform { get { return gameObject.transform; } }
        public new string name { get { return gameObject.name; } set { gameObject.name = value; } }
        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }

        static Dictionary<(Type, string), MethodInfo> s_messages = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>
        /// Calls the message method of that name on this class or its bases, private too; one that
        /// returns IEnumerator runs as a coroutine.
        /// </summary>
        internal void Send(string message)
        {
            Type type = GetType();
            if (!s_messages.TryGetValue((type, message), out MethodInfo method))
            {
                for (Type t = type; method == null && t != typeof(Object); t = t.BaseType)
                    method = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                s_messages[(type, message)] = method;
            }
            if (method == null)
                return;
            try
            {
                if (method.Invoke(this, null) is IEnumerator routine)
                    ((MonoBehaviour)this).StartCoroutine(routine);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        }
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// A plain field: changing it calls neither OnEnable nor OnDisable, unlike Unity's enabled
        /// property, which does on an active object.
        /// </summary>
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return EngineLoop.StartCoroutine(this, routine);
        }

        public void StopAllCoroutines()
        {
            EngineLoop.StopCoroutines(this);
        }
    }

    public class Transform : Component
    {
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;
        internal Transform parentTransform;
        internal List<Transform> children = new List<Transform>();

        /// <summary>Reparenting keeps the world position and rotation.</summary>
        public Transform parent
        {
            get { return parentTransform; }
            set
            {
                // Only world position and rotation are restored; localScale stays as it was,
                // unlike Unity, which also adjusts scale to keep the world scale.
                Vector3 pos = position;
                Quaternion rot = rotation;
                if (parentTransform != null)
                    parentTransform.children.Remove(this);
                parentTransform = value;
                if (value != null)
                    value.children.Add(this);
                position = pos;
                rotation = rot;
            }
        }

        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index) { return children[index]; }

        public Vector3 position
        {
            get { return parentTransform == null ? localPosition : parentTransform.TransformPoint(localPosition); }
            set { localPosition = parentTransform == null ? value : parentTransform.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return parentTransform == null ? localRotation : parentTransform.rotation * localRotation; }
            set { localRotation = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value; }
        }

        public Vector3 forward { get { return rotation * Vector3.forward; } }

        public Vector3 TransformPoint(Vector3 point)
        {
            Vector3 inParent = localPosition + localRotation * Vector3.Scale(localScale, point);
            return parentTransform == null ? inParent : parentTransform.TransformPoint(inParent);
        }

        public Vector3 InverseTransformPoint(Vector3 point)
        {
            Vector3 inParent = parentTransform == null ? point : parentTransform.InverseTransformPoint(point);
            Vector3 v = Quaternion.Inverse(localRotation) * (inParent - localPosition);
            return new Vector3(v.x / localScale.x, v.y / localScale.y, v.z / localScale.z);
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute { }

    /// <summary>AddComponent adds the required component first when the object lacks it.</summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        public Type type;
        public RequireComponent(Type requiredComponent) { type = requiredComponent; }
    }
}
