// Stand-in for the Unity engine: objects, the null rule, components and the transform hierarchy.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed;

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = (object)a == null || a.destroyed, bNull = (object)b == null || b.destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        public static implicit operator bool(Object obj) => obj != null;

        public static T[] FindObjectsOfType<T>() => Engine.Live().SelectMany(g => g.components.OfType<T>()).ToArray();

        public static T FindObjectOfType<T>() => FindObjectsOfType<T>().FirstOrDefault();

        public static void Destroy(Object obj, float t = 0) => Engine.destroys.Add((Time.time + t, obj));

        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            var map = new Dictionary<Object, Object>();
            foreach (var g in Engine.objects.Where(g => g.IsUnder(original)).ToList())
            {
                var copy = (GameObject)g.MemberwiseClone();
                copy.prefab = false;
                copy.components = g.components.Select(c => (Component)c.MemberwiseClone()).ToList();
                map[g] = copy;
                for (int i = 0; i < g.components.Count; i++)
                {
                    map[g.components[i]] = copy.components[i];
                }
                Engine.objects.Add(copy);
            }
            foreach (var c in map.Values.OfType<Component>())
            {
                // Lists in copied fields stay shared with the original in this stub, because only
                // arrays and serializable classes outside the core library are copied. Unity's
                // Instantiate copies serialized lists.
                Engine.Remap(c, map);
            }
            var root = (GameObject)map[original];
            root.transform.position = position;
            root.transform.rotation = rotation;
            foreach (var b in map.Values.OfType<MonoBehaviour>())
            {
                Engine.Send(b, "Awake");
            }
            return root;
        }
    }

    public class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        internal bool prefab;
        public int layer;
        public bool activeSelf = true;

        public GameObject(string name)
        {
            this.name = name;
            AddComponent<Transform>();
            Engine.objects.Add(this);
        }

        public Transform transform => (Transform)components[0];
        internal bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        internal bool IsUnder(GameObject ancestor) => this == ancestor || (transform.parent != null && transform.parent.gameObject.IsUnder(ancestor));
        internal bool inScene => transform.parent == null ? !prefab : transform.parent.gameObject.inScene;

        /// <summary>
        /// This stub only sets the flag, while Unity also sends OnEnable or OnDisable.
        /// </summary>
        public void SetActive(bool value) => activeSelf = value;

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T AddComponent<T>() where T : Component, new()
        {
            var c = new T { gameObject = this };
            components.Add(c);
            // Awake is sent here even when the object is inactive, while Unity waits until the
            // object is first active.
            if (!Engine.loading && inScene)
            {
                Engine.Send(c, "Awake");
            }
            return c;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;
        public Transform transform => gameObject.transform;

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        public T GetComponentInParent<T>() where T : Component
        {
            for (var t = transform; t != null; t = t.parent)
            {
                T c = t.GetComponent<T>();
                if ((object)c != null)
                {
                    return c;
                }
            }
            return null;
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        public void Invoke(string methodName, float time) => Engine.Schedule(time, this, () => Engine.Send(this, methodName));
    }

    public class Transform : Component
    {
        Transform parentTransform;
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Transform parent
        {
            get => parentTransform;
            set
            {
                Vector3 p = position;
                Quaternion r = rotation;
                parentTransform = value;
                position = p;
                rotation = r;
            }
        }

        internal Vector3 lossyScale => parent == null ? localScale : Vector3.Scale(parent.lossyScale, localScale);

        internal Vector3 Point(Vector3 local) => position + rotation * Vector3.Scale(lossyScale, local);

        public Vector3 position
        {
            get => parent == null ? localPosition : parent.Point(localPosition);
            set => localPosition = parent == null ? value : Vector3.Scale(Quaternion.Inverse(parent.rotation) * (value - parent.position), parent.lossyScale.Inverted());
        }

        public Quaternion rotation
        {
            get => parent == null ? localRotation : parent.rotation * localRotation;
            set => localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value;
        }
    }
}
