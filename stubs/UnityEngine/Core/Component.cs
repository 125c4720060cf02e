// Stand-in for Unity's Component (engine not available on .NET).

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject go;

        public GameObject gameObject
        {
            get { return go; }
        }

        public Transform transform
        {
            get { return go is null ? null : go.transform; }
        }

        internal override string GetName()
        {
            return go is null ? base.GetName() : go.name;
        }

        internal override void SetName(string value)
        {
            if (go is null)
            {
                base.SetName(value);
            }
            else
            {
                go.name = value;
            }
        }

        public bool CompareTag(string tag)
        {
            return go.CompareTag(tag);
        }

        public T GetComponent<T>()
        {
            // On a blank object this can add a missing component, whereas Unity's GetComponent
            // only looks and finds nothing.
            return go.GetComponent<T>();
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            return go.GetComponentInChildren<T>(includeInactive);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            return go.GetComponentsInChildren<T>(includeInactive);
        }

        public T GetComponentInParent<T>()
        {
            return go.GetComponentInParent<T>();
        }
    }
}
