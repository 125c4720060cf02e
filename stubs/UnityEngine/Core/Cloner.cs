// Stand-in for Unity's Instantiate (engine not available on .NET): copies a hierarchy by reflection.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Cloner
    {
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly MethodInfo memberwiseClone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);
        static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();

        internal static Object Clone(Object original, Transform parent, bool hasPose, Vector3 position, Quaternion rotation)
        {
            if (original is null || original.destroyed)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject source = original as GameObject;
            if (original is Component component)
            {
                source = component.gameObject;
            }
            if (source is null)
            {
                // Shallow copy: arrays, lists and nested class fields stay shared with the
                // original, unlike Unity, which gives the clone its own copies of serialized data.
                Object copy = (Object)memberwiseClone.Invoke(original, null);
                copy.instanceId = Object.NewInstanceId();
                copy.name = original.name + "(Clone)";
                return copy;
            }
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject root = CopyTree(source, map);
            root.name = source.name + "(Clone)";
            foreach (KeyValuePair<object, object> pair in map)
            {
                if (pair.Key is Component from && !(from is Transform))
                {
                    CopyFields(from, pair.Value, from.GetType(), map, 0);
                }
            }
            // Pose first, messages after: Awake sees the copy where it will stay.
            Transform t = root.transform;
            Transform sourceTransform = source.transform;
            t.Attach(parent);
            if (hasPose || parent is null)
            {
                t.position = hasPose ? position : sourceTransform.position;
                t.rotation = hasPose ? rotation : sourceTransform.rotation;
            }
            Engine.RefreshActive(root);
            return (Object)map[original];
        }

        // Objects, transforms and components, made without any lifecycle message (sent once all is in place).
        static GameObject CopyTree(GameObject source, Dictionary<object, object> map)
        {
            GameObject copy = new GameObject(source.name, false);
            copy.blank = source.blank;
            copy.layer = source.layer;
            copy.tag = source.tag;
            if (!source.activeSelf)
            {
                copy.SetActive(false);
            }
            copy.transform.CopyFrom(source.transform);
            map[source] = copy;
            map[source.transform] = copy.transform;
            foreach (Component c in source.components)
            {
                if (c is Transform || c.destroyed)
                {
                    continue;
                }
                Component made;
                try
                {
                    made = Engine.CreateComponent(c.GetType());
                }
                catch (Exception)
                {
                    made = (Component)RuntimeHelpers.GetUninitializedObject(c.GetType());
                }
                copy.Attach(made);
                if (c is Behaviour b)
                {
                    ((Behaviour)made).SetEnabledQuietly(b.enabled);
                }
                map[c] = made;
            }
            foreach (Transform child in source.transform.children)
            {
                if (!child.gameObject.destroyed)
                {
                    CopyTree(child.gameObject, map).transform.Attach(copy.transform);
                }
            }
            return copy;
        }

        // Engine and plugin types keep their state in private fields; game scripts copy what Unity serializes.
        static bool IsEngineType(Type t)
        {
            Assembly a = t.Assembly;
            return a == typeof(Object).Assembly || a.GetName().Name == "Plugins";
        }

        static FieldInfo[] CopiedFields(Type type)
        {
            if (fieldCache.TryGetValue(type, out FieldInfo[] cached))
            {
                return cached;
            }
            List<FieldInfo> list = new List<FieldInfo>();
            for (Type t = type; !(t is null) && t != typeof(object) && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object); t = t.BaseType)
            {
                bool engine = IsEngineType(t);
                foreach (FieldInfo f in t.GetFields(Fields))
                {
                    if (SceneRules.IsSerializedField(f, engine) && Serializable(f.FieldType, 0))
                    {
                        list.Add(f);
                    }
                }
            }
            cached = list.ToArray();
            fieldCache[type] = cached;
            return cached;
        }

        static bool Serializable(Type t, int depth)
        {
            // Every struct counts here, even one without [Serializable]; Unity copies only its own
            // structs and [Serializable] ones, so other struct fields start at their default in a
            // Unity clone.
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t.IsValueType || typeof(Object).IsAssignableFrom(t))
            {
                return true;
            }
            if (depth > 2)
            {
                return false;
            }
            // Unity skips a list or array whose elements are themselves lists or arrays, but here
            // nested containers count as serializable up to the depth limit.
            if (t.IsArray)
            {
                return t.GetArrayRank() == 1 && Serializable(t.GetElementType(), depth + 1);
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                return Serializable(t.GetGenericArguments()[0], depth + 1);
            }
            return t.IsClass && !t.IsAbstract && t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(t)
                && !(t.Namespace ?? "").StartsWith("System");
        }

        static void CopyFields(object from, object to, Type type, Dictionary<object, object> map, int depth)
        {
            foreach (FieldInfo f in CopiedFields(type))
            {
                f.SetValue(to, CopyValue(f.GetValue(from), map, depth));
            }
        }

        static object CopyValue(object value, Dictionary<object, object> map, int depth)
        {
            // A null field stays null here, whereas Unity's serializer turns a null array, list or
            // [Serializable] class field into an empty or new default instance.
            if (value is null || value is string || value.GetType().IsValueType)
            {
                return value;
            }
            if (value is Object o)
            {
                return map.TryGetValue(o, out object copy) ? copy : o;
            }
            if (value is Array array)
            {
                Array result = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    result.SetValue(CopyValue(array.GetValue(i), map, depth), i);
                }
                return result;
            }
            if (value is IList list && value.GetType().IsGenericType)
            {
                IList result = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list)
                {
                    result.Add(CopyValue(item, map, depth));
                }
                return result;
            }
            // Nesting this deep ends in null here; Unity's serializer allows 10 levels before it
            // stops and warns.
            if (depth >= 7)
            {
                return null;
            }
            object made;
            try
            {
                made = Activator.CreateInstance(value.GetType(), true);
            }
            catch (Exception)
            {
                made = RuntimeHelpers.GetUninitializedObject(value.GetType());
            }
            CopyFields(value, made, value.GetType(), map, depth + 1);
            return made;
        }
    }
}
