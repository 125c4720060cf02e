// Stand-in for Unity's GameObject (engine not available on .NET).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        // Blank objects stand for content that missing scene and prefab files would hold.
        internal bool blank;
        internal bool dontDestroy;
        internal bool activeDelivered;
        internal readonly List<Component> components = new List<Component>();
        bool activeValue = true;
        bool assetValue;
        readonly RectTransform rectTransform;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, true)
        {
        }

        public GameObject(string name, params Type[] components) : this(name, true)
        {
            foreach (Type t in components)
            {
                if (GetComponent(t) is null)
                {
                    AddComponent(t);
                }
            }
        }

        internal GameObject(string name, bool live)
        {
            this.name = name;
            rectTransform = new RectTransform();
            rectTransform.go = this;
            components.Add(rectTransform);
            activeDelivered = live;
            Engine.objects.Add(this);
        }

        // Every transform is a RectTransform, so UI code that asks for one finds it (a documented simplification).
        public Transform transform
        {
            get { return rectTransform; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        // Prefab assets (Resources) never take part in the loop; their Instantiate copies do.
        internal bool isAsset
        {
            get { return assetValue; }
            set
            {
                assetValue = value;
                Engine.RefreshActive(this);
            }
        }

        public bool activeSelf
        {
            get { return activeValue; }
        }

        public bool activeInHierarchy
        {
            get
            {
                Transform t = rectTransform;
                while (true)
                {
                    if (!t.go.activeValue)
                    {
                        return false;
                    }
                    if (t.parentTransform is null)
                    {
                        return !t.go.assetValue && !t.go.destroyed;
                    }
                    t = t.parentTransform;
                }
            }
        }

        public void SetActive(bool value)
        {
            if (activeValue == value || destroyed)
            {
                return;
            }
            activeValue = value;
            Engine.RefreshActive(this);
        }

        /// <summary>
        /// Any int is accepted here, while Unity rejects a layer outside 0 to 31 with an error.
        /// </summary>
        public int layer { get; set; }

        public string tag { get; set; } = "Untagged";

        /// <summary>
        /// This is a plain string comparison, so a tag that is not defined gives false silently,
        /// whereas Unity logs an error for it.
        /// </summary>
        public bool CompareTag(string tag)
        {
            return this.tag == tag;
        }

        internal static GameObject CreateBlank(string name)
        {
            GameObject go = new GameObject(name);
            go.blank = true;
            return go;
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type componentType)
        {
            return Add(componentType, false);
        }

        // fill: a component supplied on a blank object gets its serialized fields by the scene rules, before Awake.
        Component Add(Type componentType, bool fill)
        {
            if (componentType.IsAbstract || !typeof(Component).IsAssignableFrom(componentType))
            {
                Debug.LogError("AddComponent: cannot add " + componentType.Name);
                return null;
            }
            if (typeof(Transform).IsAssignableFrom(componentType))
            {
                return rectTransform;
            }
            foreach (Type required in Engine.RequiredComponents(componentType))
            {
                if (GetComponent(required) is null && !required.IsAbstract)
                {
                    Add(required, fill);
                }
            }
            Component c = Engine.CreateComponent(componentType);
            Attach(c);
            if (fill)
            {
                SceneRules.Fill(c);
            }
            if (activeInHierarchy)
            {
                Engine.Activate(c);
            }
            return c;
        }

        internal void Attach(Component c)
        {
            c.go = this;
            components.Add(c);
            if (c is MonoBehaviour mb)
            {
                Engine.behaviours.Add(mb);
            }
        }

        // On a blank object a missing component is supplied (blank too), as the absent prefab would have held it.
        Component Supply(Type type)
        {
            if (blank && !destroyed && typeof(Component).IsAssignableFrom(type) && !type.IsAbstract)
            {
                return Add(type, true);
            }
            return null;
        }

        internal Component FindComponent(Type type)
        {
            foreach (Component c in components)
            {
                if (type.IsInstanceOfType(c) && !c.destroyed)
                {
                    return c;
                }
            }
            return null;
        }

        public T GetComponent<T>()
        {
            return (T)(object)GetComponent(typeof(T));
        }

        public Component GetComponent(Type type)
        {
            // On a blank object a missing component is added and returned here, whereas Unity's
            // GetComponent never adds one and finds nothing.
            return FindComponent(type) ?? Supply(type);
        }

        public T[] GetComponents<T>()
        {
            List<T> result = new List<T>();
            foreach (Component c in components)
            {
                if (c is T t && !c.destroyed)
                {
                    result.Add(t);
                }
            }
            return result.ToArray();
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            return (T)(object)GetComponentInChildren(typeof(T), includeInactive);
        }

        public Component GetComponentInChildren(Type type, bool includeInactive = false)
        {
            Component found = FindInChildren(type, includeInactive);
            if (found is null && blank)
            {
                found = GetComponent(type);
            }
            return found;
        }

        Component FindInChildren(Type type, bool includeInactive)
        {
            if (includeInactive || activeInHierarchy)
            {
                Component c = FindComponent(type);
                if (!(c is null))
                {
                    return c;
                }
            }
            foreach (Transform child in rectTransform.children)
            {
                Component c = child.go.FindInChildren(type, includeInactive);
                if (!(c is null))
                {
                    return c;
                }
            }
            return null;
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            List<T> result = new List<T>();
            CollectInChildren(result, includeInactive);
            return result.ToArray();
        }

        void CollectInChildren<T>(List<T> result, bool includeInactive)
        {
            if (includeInactive || activeInHierarchy)
            {
                result.AddRange(GetComponents<T>());
            }
            foreach (Transform child in rectTransform.children)
            {
                child.go.CollectInChildren(result, includeInactive);
            }
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = rectTransform; !(t is null); t = t.parentTransform)
            {
                if (t.go.activeInHierarchy)
                {
                    Component c = t.go.FindComponent(typeof(T));
                    if (!(c is null))
                    {
                        return (T)(object)c;
                    }
                }
            }
            // When no active parent has the component, a blank object here has it added to itself;
            // Unity's GetComponentInParent never adds a component.
            return (T)(object)Supply(typeof(T));
        }
    }
}
