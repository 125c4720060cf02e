// Part of the engine stand-in: Unity fills a scene's serialized fields from its scene file; with no scene files, this
// fills each serialized field still null by rule: a list or array empty, a [Serializable] class new, a string "", a
// GameObject a blank child named after the field, a component a blank child carrying it (or, for a game singleton
// reached through its own static instance field, the scene's one instance), an asset a blank one. A blank child is
// shown, as a screen's parts are, unless scene data names its field among those that start hidden.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class SceneRules
    {
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        /// <summary>Scene data: the fields ("Type.field") whose blank object starts hidden, as what the game shows and
        /// hides itself does.</summary>
        public static readonly HashSet<string> StartHidden = new HashSet<string>();

        /// <summary>Fills the serialized fields of a game or plugin component (engine types set their own defaults).</summary>
        public static void Fill(Component c)
        {
            filling.Add(c);
            try
            {
                FillObject(c, c.GetType(), c.gameObject);
            }
            finally
            {
                filling.Remove(c);
            }
        }

        // The components being filled, outermost first: a field of one of their types refers back to it, as scene
        // wiring between a panel and its parts does (and a fill never recurses without end).
        static readonly List<Component> filling = new List<Component>();

        static void FillObject(object target, Type type, GameObject owner)
        {
            for (Type t = type; t != null && t.Assembly != typeof(Object).Assembly; t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(Fields))
                {
                    if (!IsSerializedField(f, false) || f.GetValue(target) != null)
                    {
                        continue;
                    }
                    object value = Make(f.FieldType, f.Name, owner, StartHidden.Contains(t.Name + "." + f.Name));
                    if (value != null)
                    {
                        f.SetValue(target, value);
                    }
                }
            }
        }

        // A field Unity would serialize: public or [SerializeField] (privateToo: any), neither readonly nor [NonSerialized].
        internal static bool IsSerializedField(FieldInfo f, bool privateToo)
        {
            return !f.IsInitOnly && !f.IsNotSerialized && (privateToo || f.IsPublic || f.IsDefined(typeof(SerializeField), true));
        }

        static object Make(Type ft, string name, GameObject owner, bool hidden)
        {
            if (ft == typeof(string))
            {
                return "";
            }
            if (ft.IsArray)
            {
                return Array.CreateInstance(ft.GetElementType(), 0);
            }
            if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>))
            {
                return Activator.CreateInstance(ft);
            }
            if (ft == typeof(GameObject))
            {
                return BlankChild(owner, name, hidden).gameObject;
            }
            if (typeof(Component).IsAssignableFrom(ft))
            {
                if (ft.IsAbstract)
                {
                    return null;
                }
                Component back = filling.FindLast(ft.IsInstanceOfType);
                if (back != null)
                {
                    return back;
                }
                if (IsSingleton(ft))
                {
                    Component one = SceneInstance(ft);
                    if (one != null)
                    {
                        return one;
                    }
                }
                return BlankChild(owner, name, hidden).gameObject.GetComponent(ft);
            }
            if (typeof(Object).IsAssignableFrom(ft))
            {
                if (ft.IsAbstract || ft.GetConstructor(Type.EmptyTypes) == null)
                {
                    return null;
                }
                Object asset = (Object)Activator.CreateInstance(ft);
                asset.name = name;
                return asset;
            }
            if (ft.IsClass && ft.IsSerializable && !ft.IsAbstract && !typeof(Delegate).IsAssignableFrom(ft)
                && !typeof(IDictionary).IsAssignableFrom(ft) && ft.GetConstructor(Type.EmptyTypes) != null)
            {
                object value = Activator.CreateInstance(ft);
                FillObject(value, ft, owner);
                return value;
            }
            return null;
        }

        /// <summary>A blank object for a field, inside a blank holder of its own under the owner, since code often
        /// reaches a part's container through transform.parent and the owner is rarely that container.</summary>
        public static Transform BlankChild(GameObject owner, string name, bool hidden = false)
        {
            GameObject holder = GameObject.CreateBlank(name + " holder");
            holder.transform.SetParent(owner.transform, false);
            GameObject child = GameObject.CreateBlank(name);
            child.SetActive(!hidden);
            child.transform.SetParent(holder.transform, false);
            return child.transform;
        }

        /// <summary>A game MonoBehaviour that declares a static field or property of its own type (_current, Instance).</summary>
        public static bool IsSingleton(Type t)
        {
            if (!typeof(MonoBehaviour).IsAssignableFrom(t) || t.Assembly == typeof(Object).Assembly)
            {
                return false;
            }
            const BindingFlags statics = BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            foreach (FieldInfo f in t.GetFields(statics))
            {
                if (f.FieldType == t)
                {
                    return true;
                }
            }
            foreach (PropertyInfo p in t.GetProperties(statics))
            {
                if (p.PropertyType == t)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>The component of that type on a live (non-asset) object of the scene, active or not.</summary>
        public static Component SceneInstance(Type t)
        {
            foreach (GameObject go in Engine.objects)
            {
                if (!go.destroyed && !go.isAsset && !AssetRoot(go))
                {
                    Component c = go.FindComponent(t);
                    if (c != null)
                    {
                        return c;
                    }
                }
            }
            return null;
        }

        static bool AssetRoot(GameObject go)
        {
            for (Transform t = go.transform; t != null; t = t.parent)
            {
                if (t.gameObject.isAsset)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
