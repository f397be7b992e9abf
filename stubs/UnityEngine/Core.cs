// A plain stand-in for the Unity engine, not Unity itself: the objects, components and transforms
// that the scripts use, kept as small as they allow. Engine.cs plays the player loop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed;

        internal virtual bool Gone => destroyed;

        /// <summary>A destroyed object compares equal to null, as in Unity.</summary>
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.Gone, bNull = b is null || b.Gone;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        /// <summary>Clones the prefab with its children and components; Awake runs on the clone at once.</summary>
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation) => Engine.Clone(original, position, rotation);

        /// <summary>The object and its children go at the end of the frame.</summary>
        public static void Destroy(Object obj)
        {
            if (obj is GameObject go && !go.Gone)
            {
                Engine.dying.Add(go);
            }
        }
    }

    public sealed class GameObject : Object
    {
        public string tag = "Untagged";
        public readonly Transform transform;
        internal readonly List<Component> components = new List<Component>();
        public bool activeSelf { get; private set; } = true;

        /// <summary>Set by the host on a prefab's root: a prefab is not in the scene, so it is never active there.</summary>
        public bool isPrefab;

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.objects.Add(this);
        }

        public GameObject gameObject => this;

        public bool activeInHierarchy => activeSelf && (transform.parent is null ? !isPrefab : transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value) => activeSelf = value;

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T GetComponentInParent<T>() => transform.GetComponentInParent<T>();

        public T AddComponent<T>() where T : Component, new() => (T)Attach(new T());

        internal Component Attach(Component component)
        {
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        public static GameObject FindGameObjectWithTag(string tag) => FindGameObjectsWithTag(tag).FirstOrDefault();

        /// <summary>Active objects of the loaded scene only.</summary>
        public static GameObject[] FindGameObjectsWithTag(string tag) => Engine.objects.Where(o => o.tag == tag && o.activeInHierarchy).ToArray();
    }

    public class Component : Object
    {
        public GameObject gameObject;

        internal override bool Gone => gameObject.destroyed;

        public Transform transform => gameObject.transform;

        public string tag => gameObject.tag;

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                T found = t.gameObject.GetComponent<T>();
                if (found != null)
                {
                    return found;
                }
            }
            return default;
        }

        /// <summary>Searches this object and then its children, depth first; inactive ones only when asked.</summary>
        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            if (!includeInactive && !gameObject.activeInHierarchy)
            {
                return default;
            }
            T found = GetComponent<T>();
            foreach (Transform child in transform)
            {
                if (found == null)
                {
                    found = child.GetComponentInChildren<T>(includeInactive);
                }
            }
            return found;
        }
    }

    public class Behaviour : Component
    {
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);
    }

    public sealed class Coroutine
    {
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    /// <summary>Keeps the world position and rotation; moving a transform moves its children along.</summary>
    public class Transform : Component, IEnumerable
    {
        private Vector3 worldPosition;
        private Transform parentTransform;
        private readonly List<Transform> children = new List<Transform>();
        public Quaternion rotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Vector3 position
        {
            get => worldPosition;
            set
            {
                Vector3 delta = value - worldPosition;
                worldPosition = value;
                foreach (Transform child in children)
                {
                    child.position += delta;
                }
            }
        }

        public Transform parent
        {
            get => parentTransform;
            set => SetParent(value);
        }

        /// <summary>The world position stays, as with Unity's default.</summary>
        public void SetParent(Transform newParent)
        {
            parentTransform?.children.Remove(this);
            parentTransform = newParent;
            newParent?.children.Add(this);
        }

        public Vector3 forward => rotation * Vector3.forward;

        public void Translate(float x, float y, float z) => position += rotation * new Vector3(x, y, z);

        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();
    }
}
