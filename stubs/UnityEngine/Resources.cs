// Stand-in for Unity's Resources folders, TextAsset and Texture. Unity's own prefab files are not
// rebuilt: a layout is a plain JSON file (*.prefab) that Layout turns into a hierarchy of objects.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using LitJson;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    public class Texture : Object
    {
    }

    public static class Resources
    {
        /// <summary>The folder the paths are read from: Resources/ beside the program.</summary>
        public static string Root = Path.Combine(AppContext.BaseDirectory, "Resources");

        static readonly Dictionary<string, Object> s_cache = new Dictionary<string, Object>();

        public static Object Load(string path)
        {
            Object asset;
            // Only prefab layouts enter the cache, so text and textures are built anew on every
            // call, whereas Unity returns the same loaded asset for the same path.
            if (s_cache.TryGetValue(path, out asset)) return asset;
            string file = Path.Combine(Root, path);
            if (File.Exists(file + ".prefab"))
            {
                JsonData layout = JsonMapper.ToObject(File.ReadAllText(file + ".prefab"));
                s_cache[path] = asset = Layout.Build(layout, true);
            }
            else if (File.Exists(file + ".json") || File.Exists(file + ".txt"))
            {
                string name = File.Exists(file + ".json") ? file + ".json" : file + ".txt";
                asset = new TextAsset { name = Path.GetFileName(path), text = File.ReadAllText(name) };
            }
            else if (File.Exists(file + ".png"))
            {
                // The png is never read, so this Texture holds only its name, unlike Unity's,
                // which carries the image.
                asset = new Texture { name = Path.GetFileName(path) };
            }
            return asset;
        }

        /// <summary>
        /// Does nothing in this stub, so a cached layout stays cached; Unity frees the asset's
        /// memory.
        /// </summary>
        public static void UnloadAsset(Object asset)
        {
        }
    }

    /// <summary>
    /// Builds objects from a JSON layout: name, active, position, scale, components (each a type and
    /// the fields it sets) and children of the same shape.
    /// </summary>
    internal static class Layout
    {
        static readonly Dictionary<string, Type> s_types = new Dictionary<string, Type>();

        internal static GameObject Build(JsonData layout, bool asset)
        {
            List<(Component, JsonData)> pending = new List<(Component, JsonData)>();
            GameObject root = Create(layout, asset, pending);
            foreach (var (component, fields) in pending)
            {
                foreach (string key in fields.Keys)
                {
                    if (key != "type") Set(component, key, fields[key], root);
                }
            }
            if (!asset)
            {
                // Awake runs on every built component, even one under an inactive object; Unity
                // calls Awake only once the object is active.
                foreach (var (component, _) in pending) Message.Call(component, "Awake", null);
            }
            return root;
        }

        static GameObject Create(JsonData node, bool asset, List<(Component, JsonData)> pending)
        {
            GameObject obj = new GameObject(node.ContainsKey("name") ? (string)node["name"] : "GameObject", asset);
            obj.m_layout = node;
            if (node.ContainsKey("active")) obj.m_bActive = (bool)node["active"];
            if (node.ContainsKey("position")) obj.transform.localPosition = (Vector3)Convert(node["position"], typeof(Vector3), null);
            if (node.ContainsKey("scale")) obj.transform.localScale = (Vector3)Convert(node["scale"], typeof(Vector3), null);
            if (node.ContainsKey("components"))
            {
                foreach (JsonData entry in node["components"])
                {
                    Component component = obj.Attach((Component)Activator.CreateInstance(FindType((string)entry["type"]), true));
                    pending.Add((component, entry));
                }
            }
            if (node.ContainsKey("children"))
            {
                foreach (JsonData child in node["children"]) Create(child, asset, pending).transform.parent = obj.transform;
            }
            return obj;
        }

        static Type FindType(string name)
        {
            lock (s_types)
            {
                Type type;
                if (!s_types.TryGetValue(name, out type))
                {
                    type = AppDomain.CurrentDomain.GetAssemblies()
                        .SelectMany(a => { try { return a.GetTypes(); } catch (ReflectionTypeLoadException e) { return e.Types.Where(t => t != null); } })
                        .FirstOrDefault(t => t.Name == name && typeof(Component).IsAssignableFrom(t));
                    if (type == null) throw new InvalidOperationException("Unknown component type in layout: " + name);
                    s_types[name] = type;
                }
                return type;
            }
        }

        static void Set(Component component, string key, JsonData value, GameObject root)
        {
            for (Type t = component.GetType(); t != null; t = t.BaseType)
            {
                const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
                FieldInfo field = t.GetField(key, flags);
                if (field != null) { field.SetValue(component, Convert(value, field.FieldType, root)); return; }
                PropertyInfo property = t.GetProperty(key, flags);
                if (property != null && property.CanWrite) { property.SetValue(component, Convert(value, property.PropertyType, root)); return; }
            }
            throw new InvalidOperationException(component.GetType().Name + " has no field " + key);
        }

        static float F(JsonData v) { return v.IsDouble ? (float)(double)v : (int)v; }

        static object Convert(JsonData value, Type type, GameObject root)
        {
            if (value == null) return null;
            if (type == typeof(string)) return (string)value;
            if (type == typeof(int)) return (int)value;
            if (type == typeof(float)) return F(value);
            if (type == typeof(bool)) return (bool)value;
            if (type.IsEnum) return Enum.Parse(type, (string)value);
            if (type == typeof(Vector3)) return new Vector3(F(value[0]), F(value[1]), F(value[2]));
            if (type == typeof(Vector4)) return new Vector4(F(value[0]), F(value[1]), F(value[2]), F(value[3]));
            if (type == typeof(Color)) return new Color(F(value[0]), F(value[1]), F(value[2]), value.Count > 3 ? F(value[3]) : 1f);
            if (type.IsArray)
            {
                Array array = Array.CreateInstance(type.GetElementType(), value.Count);
                for (int i = 0; i < value.Count; i++) array.SetValue(Convert(value[i], type.GetElementType(), root), i);
                return array;
            }
            if (typeof(Object).IsAssignableFrom(type))
            {
                string path = (string)value;
                Object target = path.StartsWith("@") ? Resources.Load(path.Substring(1)) : root.transform.Find(path)?.gameObject;
                if (target == null) throw new InvalidOperationException("Layout path not found: " + path);
                GameObject go = target as GameObject;
                if (go == null || type == typeof(GameObject) || type == typeof(Object)) return target;
                return go.GetComponent(type);
            }
            throw new InvalidOperationException("Layout cannot set a " + type.Name);
        }
    }
}
