// Part of the plain Unity engine stand-in: Resources.Load (prefabs from layout text files, blank placeholders for art).
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Load&lt;GameObject&gt;(path) builds a prefab from &lt;RootPath&gt;/&lt;path&gt;.txt: one line per GameObject, two spaces of
    /// indent per level, "name: Type Type" (component class names), "!name" for an object that starts inactive,
    /// "#" for a comment line. Any other asset type is a blank placeholder named after the asset.
    /// </summary>
    public static class Resources
    {
        private static readonly Dictionary<string, GameObject> s_Prefabs = new Dictionary<string, GameObject>();
        private static readonly Dictionary<string, Type> s_Types = new Dictionary<string, Type>();
        private static int s_IndexedAssemblies;

        public static string RootPath { get; set; } = Path.Combine(AppContext.BaseDirectory, "Assets");

        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }

        public static Object Load(string path, Type systemTypeInstance)
        {
            if (systemTypeInstance != typeof(GameObject))
            {
                // Any asset type other than GameObject gives a new empty object on every call,
                // even when no such asset exists; Unity returns null for a missing asset and the
                // same loaded object on repeated loads.
                var asset = (Object)Activator.CreateInstance(systemTypeInstance, true);
                asset.name = Path.GetFileName(path);
                return asset;
            }
            GameObject prefab;
            if (s_Prefabs.TryGetValue(path, out prefab)) return prefab;
            // Prefabs are read from text layouts under RootPath rather than from assets in Unity's
            // Resources folders.
            string file = Path.Combine(RootPath, path + ".txt");
            if (!File.Exists(file))
            {
                Debug.LogError("Resources.Load: no layout " + file);
                return null;
            }
            prefab = Build(File.ReadAllLines(file), file);
            s_Prefabs[path] = prefab;
            return prefab;
        }

        internal static void ClearCache() { s_Prefabs.Clear(); }

        private static GameObject Build(string[] lines, string file)
        {
            GameObject root = null;
            var stack = new List<Transform>();
            foreach (var raw in lines)
            {
                string line = raw.Trim();
                if (line.Length == 0 || line.StartsWith("#")) continue;
                int level = Math.Min((raw.Length - raw.TrimStart(' ').Length) / 2, stack.Count);
                bool inactive = line.StartsWith("!");
                if (inactive) line = line.Substring(1);
                int colon = line.IndexOf(':');
                string name = (colon < 0 ? line : line.Substring(0, colon)).Trim();
                string[] types = colon < 0 ? new string[0]
                    : line.Substring(colon + 1).Split(new[] { ' ', '\t', ',' }, StringSplitOptions.RemoveEmptyEntries);
                if (level == 0 && root != null)
                {
                    Debug.LogError(file + ": a second root '" + name + "' is ignored");
                    continue;
                }
                var go = new GameObject(name, Array.IndexOf(types, "RectTransform") >= 0, level == 0);
                go.m_ActiveSelf = !inactive;
                if (level == 0) root = go;
                else
                {
                    go.m_Transform.m_Parent = stack[level - 1];
                    stack[level - 1].m_Children.Add(go.m_Transform);
                }
                stack.RemoveRange(level, stack.Count - level);
                stack.Add(go.m_Transform);
                foreach (var tn in types)
                {
                    if (tn == "Transform" || tn == "RectTransform") continue;
                    Type t = FindType(tn);
                    if (t == null) Debug.LogError(file + ": no component type " + tn);
                    else go.CreateComponent(t);
                }
            }
            return root;
        }

        /// <summary>Component type by simple or full name; UnityEngine's own first, then GameMain, the plug-ins, ...</summary>
        private static Type FindType(string name)
        {
            Type t;
            if (s_Types.TryGetValue(name, out t)) return t;
            Assembly[] loaded = AppDomain.CurrentDomain.GetAssemblies();
            if (loaded.Length == s_IndexedAssemblies) return null;
            Index(loaded);
            s_IndexedAssemblies = AppDomain.CurrentDomain.GetAssemblies().Length;
            return s_Types.TryGetValue(name, out t) ? t : null;
        }

        /// <summary>Indexes the components of every assembly built on this one, loading the ones they reference.</summary>
        private static void Index(Assembly[] loaded)
        {
            Assembly engine = typeof(Component).Assembly;
            var seen = new HashSet<string>();
            var queue = new Queue<Assembly>(loaded);
            while (queue.Count > 0)
            {
                Assembly asm = queue.Dequeue();
                if (!seen.Add(asm.FullName)) continue;
                AssemblyName[] refs = asm.GetReferencedAssemblies();
                if (asm != engine && !Array.Exists(refs, n => n.Name == engine.GetName().Name)) continue;
                foreach (var n in refs)
                {
                    if (seen.Contains(n.FullName)) continue;
                    try { queue.Enqueue(Assembly.Load(n)); }
                    catch (IOException) { }
                }
                foreach (var type in asm.GetTypes())
                {
                    if (!typeof(Component).IsAssignableFrom(type)) continue;
                    foreach (var key in new[] { type.Name, type.FullName })
                    {
                        if (asm == engine) s_Types[key] = type;
                        else s_Types.TryAdd(key, type);
                    }
                }
            }
        }
    }
}
