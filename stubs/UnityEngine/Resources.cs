// Stand-in for the Unity engine: Resources, reading the Resources folder next to the running assembly, and the prefab (view layout) loader.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>
    /// .json/.txt give a TextAsset, .png a Sprite, .wav an AudioClip, .mat a Material and .prefab a
    /// GameObject template. The same file always gives the same asset.
    /// </summary>
    public static class Resources
    {
        internal static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
        static readonly string[] kinds = { ".json", ".txt", ".png", ".wav", ".prefab", ".mat" };
        /// <summary>
        /// Assets are read from a Resources folder beside the running assembly at load time,
        /// whereas Unity packs every folder named Resources in the project into the build.
        /// </summary>
        static string Root => Path.Combine(AppContext.BaseDirectory, "Resources");

        public static Object Load(string path) => Load(path, typeof(Object));
        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));

        static Object Load(string path, Type type)
        {
            return kinds.Select(k => Path.Combine(Root, path + k)).Where(File.Exists).Select(Asset).FirstOrDefault(type.IsInstanceOfType);
        }

        /// <summary>Every asset in the folder and below, sorted by path.</summary>
        public static Object[] LoadAll(string path)
        {
            string dir = Path.Combine(Root, path);
            if (!Directory.Exists(dir))
            {
                return new Object[0];
            }
            return Directory.GetFiles(dir, "*", SearchOption.AllDirectories).Where(f => kinds.Contains(Path.GetExtension(f)))
                .OrderBy(f => f, StringComparer.Ordinal).Select(Asset).ToArray();
        }

        public static T[] LoadAll<T>(string path) where T : Object => LoadAll(path).OfType<T>().ToArray();

        static Object Asset(string file)
        {
            if (cache.TryGetValue(file, out Object asset))
            {
                return asset;
            }
            string name = Path.GetFileNameWithoutExtension(file);
            switch (Path.GetExtension(file))
            {
                // The .png file is never read, so the Sprite carries no image data. Likewise, the
                // .wav and .mat files below are not read, so the AudioClip and Material are empty.
                // In Unity these assets hold the file's contents.
                case ".png": asset = new Sprite(); break;
                case ".wav": asset = new AudioClip(); break;
                case ".mat": asset = new Material(); break;
                case ".prefab": asset = new GameObject(name, false); break;
                default: asset = new TextAsset { text = File.ReadAllText(file), bytes = File.ReadAllBytes(file) }; break;
            }
            asset.name = name;
            cache[file] = asset;
            if (asset is GameObject root)
            {
                Prefab.Build(root, file);
            }
            return asset;
        }
    }

    /// <summary>
    /// Builds a template from the stand-in's prefab JSON: nodes with name, active, components (type
    /// and serialized field values) and children. References are paths from the root or "@Folder/Name".
    /// </summary>
    static class Prefab
    {
        static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();

        internal static void Build(GameObject root, string file)
        {
            using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file)))
            {
                var pending = new List<(Component, JsonElement)>();
                Node(root, doc.RootElement, pending);
                Func<JsonElement, Type, object> refs = (e, t) => Reference(root, e, t);
                foreach (var (c, e) in pending)
                {
                    foreach (JsonProperty p in e.EnumerateObject().Where(p => p.Name != "type"))
                    {
                        Set(c, p, refs);
                    }
                }
            }
        }

        static void Node(GameObject g, JsonElement e, List<(Component, JsonElement)> pending)
        {
            if (e.TryGetProperty("active", out JsonElement active))
            {
                g.active = active.GetBoolean();
            }
            if (e.TryGetProperty("components", out JsonElement components))
            {
                foreach (JsonElement c in components.EnumerateArray())
                {
                    string name = c.GetProperty("type").GetString();
                    Type t = Find(name);
                    if (t == null)
                    {
                        Debug.LogError("Prefab " + g.transform.root.name + ": unknown component " + name);
                        continue;
                    }
                    Component comp = t == typeof(Transform) ? g.transform : g.components.Find(x => x.GetType() == t) ?? g.AddComponent(t);
                    pending.Add((comp, c));
                }
            }
            if (e.TryGetProperty("children", out JsonElement children))
            {
                foreach (JsonElement c in children.EnumerateArray())
                {
                    var child = new GameObject(c.TryGetProperty("name", out JsonElement n) ? n.GetString() : "GameObject", false);
                    child.transform.Attach(g.transform);
                    Node(child, c, pending);
                }
            }
        }

        static void Set(Component c, JsonProperty p, Func<JsonElement, Type, object> refs)
        {
            FieldInfo f = Serial.Fields(c.GetType()).FirstOrDefault(x => x.Name == p.Name);
            PropertyInfo prop = f == null ? c.GetType().GetProperty(p.Name) : null;
            if (f != null)
            {
                f.SetValue(c, Serial.Read(p.Value, f.FieldType, f.GetValue(c), refs));
            }
            else if (prop != null && prop.CanWrite)
            {
                prop.SetValue(c, Serial.Read(p.Value, prop.PropertyType, prop.GetValue(c), refs));
            }
            else
            {
                Debug.LogError("Prefab " + c.transform.root.name + ": " + c.GetType().Name + " has no field " + p.Name);
            }
        }

        static object Reference(GameObject root, JsonElement e, Type type)
        {
            if (e.ValueKind != JsonValueKind.String)
            {
                return null;
            }
            string path = e.GetString();
            Object o = path.StartsWith("@") ? Resources.Load(path.Substring(1)) : Walk(root, path);
            if (o is GameObject g && typeof(Component).IsAssignableFrom(type))
            {
                o = g.GetComponent(type);
            }
            if (type.IsInstanceOfType(o))
            {
                return o;
            }
            Debug.LogError("Prefab " + root.name + ": no " + type.Name + " at \"" + path + "\"");
            return null;
        }

        static GameObject Walk(GameObject g, string path)
        {
            foreach (string n in path.Length == 0 ? new string[0] : path.Split('/'))
            {
                g = g?.transform.children.Select(t => t.gameObject).FirstOrDefault(x => x.name == n);
            }
            return g;
        }

        /// <summary>A Component type by full or simple name, from every loaded assembly.</summary>
        static Type Find(string name)
        {
            if (!types.ContainsKey(name))
            {
                foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
                {
                    Type[] all;
                    try
                    {
                        all = a.GetTypes();
                    }
                    catch (ReflectionTypeLoadException e)
                    {
                        all = e.Types.Where(t => t != null).ToArray();
                    }
                    foreach (Type t in all.Where(t => t.IsSubclassOf(typeof(Component))))
                    {
                        types.TryAdd(t.Name, t);
                        types[t.FullName] = t;
                    }
                }
            }
            return types.GetValueOrDefault(name);
        }
    }
}
