// Stand-in for the Unity engine's object model (Object, GameObject, Component, MonoBehaviour, Transform); there is no Unity here.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        private string m_name;
        internal bool destroyed;

        public virtual string name { get { return m_name; } set { m_name = value; } }

        /// <summary>
        /// A destroyed object counts as null, as in the engine.
        /// </summary>
        public static implicit operator bool(Object o)
        {
            return !ReferenceEquals(o, null) && !o.destroyed;
        }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = !a, bNull = !b;
            if (aNull || bNull)
                return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public override string ToString()
        {
            return name + " (" + GetType().Name + ")";
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Instantiate((Object)original);
        }

        /// <summary>
        /// Only a GameObject can be cloned in this stub, so passing a component throws an invalid
        /// cast. Unity instead clones the component's GameObject and returns the copied component.
        /// </summary>
        public static Object Instantiate(Object original)
        {
            return Engine.Clone((GameObject)original);
        }

        public static void Destroy(Object obj)
        {
            Engine.Destroy(obj);
        }

        /// <summary>
        /// This stub marks the root of whatever object is passed. Unity keeps only root objects, or
        /// components on them, this way, and warns for others.
        /// </summary>
        public static void DontDestroyOnLoad(Object obj)
        {
            Component component = obj as Component;
            GameObject go = component is not null ? component.gameObject : (GameObject)obj;
            go.transform.root.gameObject.keep = true;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return Engine.SceneObjects().SelectMany(x => x.GetComponents<T>()).FirstOrDefault();
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true;
        internal bool prefab;
        internal bool keep;
        private readonly RectTransform m_transform;

        /// <summary>
        /// A new object joins the loaded scene as a root.
        /// </summary>
        public GameObject(string name)
        {
            this.name = name;
            // Every object gets a RectTransform in this stub, where Unity gives a plain Transform
            // to objects that are not UI.
            m_transform = new RectTransform();
            m_transform.owner = this;
            components.Add(m_transform);
            Engine.roots.Add(this);
        }

        public Transform transform { get { return m_transform; } }

        public GameObject gameObject { get { return this; } }

        public bool activeSelf { get { return active; } }

        public bool activeInHierarchy
        {
            get { return active && (m_transform.parent is null || m_transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            if (value == active)
                return;
            bool was = activeInHierarchy;
            active = value;
            Engine.ActiveChanged(this, was);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            Component component = (Component)Activator.CreateInstance(type);
            component.owner = this;
            components.Add(component);
            Engine.Added(component);
            return component;
        }

        public T GetComponent<T>()
        {
            return GetComponents<T>().FirstOrDefault();
        }

        public T[] GetComponents<T>()
        {
            return components.Where(x => !x.destroyed).OfType<T>().ToArray();
        }

        public T GetComponentInChildren<T>()
        {
            return GetComponentsInChildren<T>().FirstOrDefault();
        }

        /// <summary>
        /// Self first, then the children depth-first in order; inactive objects only when asked.
        /// </summary>
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            List<T> result = new List<T>();
            Collect(this, result, includeInactive);
            return result.ToArray();
        }

        private static void Collect<T>(GameObject go, List<T> result, bool includeInactive)
        {
            if (!includeInactive && !go.activeInHierarchy)
                return;
            result.AddRange(go.GetComponents<T>());
            foreach (Transform child in go.transform)
                Collect(child.gameObject, result, includeInactive);
        }

        /// <summary>
        /// Matches a bare name among active scene objects only. Unity also follows a path with
        /// slashes.
        /// </summary>
        public static GameObject Find(string name)
        {
            return Engine.SceneObjects().FirstOrDefault(x => x.name == name && x.activeInHierarchy);
        }
    }

    public class Component : Object
    {
        internal GameObject owner;

        public GameObject gameObject { get { return owner; } }

        public Transform transform { get { return owner.transform; } }

        public override string name
        {
            get { return owner is not null ? owner.name : null; }
            set { owner.name = value; }
        }

        public T GetComponent<T>() { return owner.GetComponent<T>(); }

        public T[] GetComponents<T>() { return owner.GetComponents<T>(); }

        public T GetComponentInChildren<T>() { return owner.GetComponentInChildren<T>(); }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            return owner.GetComponentsInChildren<T>(includeInactive);
        }
    }

    public class Behaviour : Component
    {
        public bool enabled { get; set; } = true;

        public bool isActiveAndEnabled { get { return enabled && owner.activeInHierarchy; } }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return Engine.StartCoroutine(this, routine);
        }
    }

    /// <summary>
    /// 2D only: a local x, y and an angle about z in degrees, counter-clockwise.
    /// </summary>
    public class Transform : Component, IEnumerable
    {
        internal readonly List<Transform> children = new List<Transform>();
        internal Vector2 localPos;
        internal float localAngle;
        private Transform m_parent;

        public Transform parent { get { return m_parent; } }

        public Transform root { get { return m_parent is null ? this : m_parent.root; } }

        public Transform GetChild(int index) { return children[index]; }

        /// <summary>
        /// The local position and angle stay as they are (every caller passes false).
        /// </summary>
        public void SetParent(Transform p, bool worldPositionStays)
        {
            bool was = owner.activeInHierarchy;
            if (m_parent is not null)
                m_parent.children.Remove(this);
            else
                Engine.roots.Remove(owner);
            m_parent = p;
            if (p is not null)
            {
                p.children.Add(this);
                owner.prefab = p.owner.prefab;
            }
            else if (!owner.prefab)
                Engine.roots.Add(owner);
            Engine.ActiveChanged(owner, was);
        }

        /// <summary>
        /// Looks only at direct children by name. Unity also follows a path with slashes.
        /// </summary>
        public Transform Find(string name)
        {
            return children.FirstOrDefault(x => x.name == name);
        }

        public IEnumerator GetEnumerator()
        {
            return children.ToList().GetEnumerator();
        }

        /// <summary>
        /// Only the z angle is used and x and y are ignored, unlike Unity's 3D rotation.
        /// </summary>
        public void Rotate(float xAngle, float yAngle, float zAngle)
        {
            localAngle += zAngle;
        }

        public void Rotate(Vector3 axis, float angle)
        {
            localAngle += axis.z * angle;
        }

        public Vector3 localEulerAngles
        {
            get { return new Vector3(0f, 0f, ((localAngle % 360f) + 360f) % 360f); }
        }

        /// <summary>
        /// World position, from the parents' positions and angles.
        /// </summary>
        public Vector3 position
        {
            get
            {
                if (m_parent is null)
                    return localPos;
                Vector2 offset = Turn(localPos, m_parent.worldAngle);
                Vector3 p = m_parent.position;
                return new Vector3(p.x + offset.x, p.y + offset.y, 0f);
            }
        }

        internal float worldAngle
        {
            get { return m_parent is null ? localAngle : m_parent.worldAngle + localAngle; }
        }

        private static Vector2 Turn(Vector2 v, float degrees)
        {
            double a = degrees * Math.PI / 180.0;
            return new Vector2((float)(v.x * Math.Cos(a) - v.y * Math.Sin(a)), (float)(v.x * Math.Sin(a) + v.y * Math.Cos(a)));
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 anchoredPosition
        {
            get { return localPos; }
            set { localPos = value; }
        }
    }
}
