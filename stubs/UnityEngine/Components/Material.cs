// Stand-in for Unity's Material (no shaders on .NET: properties are stored by name and read back).
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        Dictionary<string, object> values;
        Material valuesOwner;

        /// <summary>
        /// Unity has no public parameterless Material constructor and needs a Shader; here a
        /// material can start empty, and every getter then returns its default.
        /// </summary>
        public Material()
        {
        }

        public Material(Material source)
        {
            if (source != null)
            {
                name = source.name;
                values = new Dictionary<string, object>(source.Values());
                valuesOwner = this;
            }
        }

        // A member-wise copy (Instantiate) gets its own table on first use.
        Dictionary<string, object> Values()
        {
            if (!ReferenceEquals(valuesOwner, this))
            {
                values = values == null ? new Dictionary<string, object>() : new Dictionary<string, object>(values);
                valuesOwner = this;
            }
            return values;
        }

        T Get<T>(string key, T otherwise)
        {
            object v;
            return Values().TryGetValue(key, out v) && v is T ? (T)v : otherwise;
        }

        public void SetColor(string name, Color value)
        {
            Values()["c:" + name] = value;
        }

        public Color GetColor(string name)
        {
            return Get("c:" + name, new Color(0f, 0f, 0f, 0f));
        }

        public void SetFloat(string name, float value)
        {
            Values()["f:" + name] = value;
        }

        public float GetFloat(string name)
        {
            return Get("f:" + name, 0f);
        }

        public void SetTextureOffset(string name, Vector2 value)
        {
            Values()["o:" + name] = value;
        }

        public Vector2 GetTextureOffset(string name)
        {
            return Get("o:" + name, Vector2.zero);
        }
    }
}
