// Stand-in for UnityEngine.Resources: assets the host registered by path (for a component type, prefabs carrying it).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly List<(string path, Object asset)> assets = new List<(string, Object)>();

        internal static void Register(string path, Object asset) => assets.Add((Normalize(path), asset));
        internal static void Clear() => assets.Clear();

        static string Normalize(string path) => (path ?? "").Replace('\\', '/').Trim('/');
        static string Folder(string path) => path.Contains('/') ? path.Substring(0, path.LastIndexOf('/')) : "";

        static Object As(Object asset, Type type)
        {
            if (type.IsInstanceOfType(asset)) return asset;
            if (asset is GameObject go && typeof(Component).IsAssignableFrom(type)) return go.GetComponent(type);
            return null;
        }

        public static Object Load(string path) => Load(path, typeof(Object));
        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));
        public static Object Load(string path, Type systemTypeInstance)
        {
            var p = Normalize(path);
            return assets.Where(a => a.path == p).Select(a => As(a.asset, systemTypeInstance)).FirstOrDefault(a => a != null);
        }

        public static Object[] LoadAll(string path) => LoadAll(path, typeof(Object));
        public static T[] LoadAll<T>(string path) where T : Object => LoadAll(path, typeof(T)).Cast<T>().ToArray();
        /// <summary>Assets directly in the folder (or at exactly that path), in registration order.</summary>
        public static Object[] LoadAll(string path, Type systemTypeInstance)
        {
            var p = Normalize(path);
            return assets.Where(a => a.path == p || Folder(a.path) == p)
                .Select(a => As(a.asset, systemTypeInstance)).Where(a => a != null).ToArray();
        }
    }
}
