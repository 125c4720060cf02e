// Stand-in for Unity's Resources (engine not available on .NET): reads <output>/Resources/<path>.<any extension>;
// a TextAsset holds the file, any other asset is a blank object of the asked type named after the file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

        static string Root
        {
            get { return Path.Combine(AppContext.BaseDirectory, "Resources"); }
        }

        public static T Load<T>(string path) where T : Object
        {
            return Load(path, typeof(T)) as T;
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            string full = Path.Combine(Root, path);
            string dir = Path.GetDirectoryName(full);
            if (!Directory.Exists(dir))
                return null;
            string name = Path.GetFileName(full);
            // Unity wants the path without its extension, but here a name that includes the
            // extension also matches; when several files share a name, the first in ordinal order
            // wins.
            string file = Directory.GetFiles(dir).Where(IsAsset).OrderBy(f => f, StringComparer.Ordinal)
                .FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == name || Path.GetFileName(f) == name);
            return file == null ? null : LoadFile(file, systemTypeInstance);
        }

        // Every asset in the folder and its subfolders.
        public static T[] LoadAll<T>(string path) where T : Object
        {
            return LoadAll(path, typeof(T)).Cast<T>().ToArray();
        }

        public static Object[] LoadAll(string path, Type systemTypeInstance)
        {
            string dir = Path.Combine(Root, path);
            if (!Directory.Exists(dir))
                return new Object[0];
            return Directory.GetFiles(dir, "*", SearchOption.AllDirectories).Where(IsAsset)
                .OrderBy(f => f, StringComparer.Ordinal)
                .Select(f => LoadFile(f, systemTypeInstance)).Where(o => o != null).ToArray();
        }

        static bool IsAsset(string file)
        {
            return !file.EndsWith(".meta", StringComparison.OrdinalIgnoreCase);
        }

        static Object LoadFile(string file, Type type)
        {
            string key = file + "|" + type.FullName;
            Object asset;
            if (cache.TryGetValue(key, out asset) && asset != null)
                return asset;
            asset = Create(file, type);
            if (asset != null)
                cache[key] = asset;
            return asset;
        }

        static Object Create(string file, Type type)
        {
            string name = Path.GetFileNameWithoutExtension(file);
            if (type == typeof(TextAsset))
                return new TextAsset(File.ReadAllBytes(file), name);
            if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
            {
                GameObject go = GameObject.CreateBlank(name);
                go.isAsset = true;
                if (type == typeof(GameObject))
                    return go;
                return go.GetComponent(type);
            }
            if (type.IsAbstract || !typeof(Object).IsAssignableFrom(type))
                return null;
            Object obj = (Object)Activator.CreateInstance(type, true);
            obj.name = name;
            return obj;
        }
    }
}
