// Stand-in for the engine's Resources: Load(name) builds a prefab from the project's own
// Resources/<name>.json beside the program, in this plain form:
//   { "name": "X", "tag": "T", "layer": "AimAssist", "active": true, "position": [0,0,0],
//     "rotation": [0,0,0], "scale": [1,1,1],
//     "components": [ { "type": "UISprite", "enabled": true, "fields": { "spriteName": "dot",
//        "color": [1,0,0,1], "target": { "ref": "Child/Path" }, "prefab": { "resource": "Other" } } } ],
//     "children": [ { ...the same form... } ] }
// A "ref" is a path from the prefab's root ("" is the root); with a "type" it names a component there.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<string, GameObject> s_Loaded = new Dictionary<string, GameObject>();
        /// <summary>
        /// Reset has no counterpart in Unity's Resources; it empties the cache, so the next Load of
        /// any path builds a new prefab from its file instead of handing back the one built before.
        /// </summary>
        internal static void Reset() { s_Loaded.Clear(); }

        public static Object Load(string path)
        {
            if (s_Loaded.TryGetValue(path, out var cached) && cached != null) return cached;
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".json");
            if (!File.Exists(file)) return null;
            using (var doc = JsonDocument.Parse(File.ReadAllText(file)))
            {
                GameObject root = Engine.Prefab(path);
                var fills = new List<Action>();
                Build(doc.RootElement, root, root, fills);
                foreach (var fill in fills) fill();
                return s_Loaded[path] = root;
            }
        }
        public static T Load<T>(string path) where T : Object { return Load(path) as T; }

        static void Build(JsonElement e, GameObject go, GameObject root, List<Action> fills)
        {
            if (e.TryGetProperty("name", out var n)) go.name = n.GetString();
            if (e.TryGetProperty("tag", out var tag)) go.tag = tag.GetString();
            if (e.TryGetProperty("layer", out var layer))
                go.layer = layer.ValueKind == JsonValueKind.Number ? layer.GetInt32() : LayerMask.NameToLayer(layer.GetString());
            if (e.TryGetProperty("active", out var active)) go.m_ActiveSelf = active.GetBoolean();
            if (e.TryGetProperty("position", out var p)) go.transform.localPosition = (Vector3)Convert(p, typeof(Vector3), root);
            if (e.TryGetProperty("rotation", out var r)) go.transform.localEulerAngles = (Vector3)Convert(r, typeof(Vector3), root);
            if (e.TryGetProperty("scale", out var s)) go.transform.localScale = (Vector3)Convert(s, typeof(Vector3), root);
            if (e.TryGetProperty("children", out var children))
                foreach (var ce in children.EnumerateArray())
                {
                    var child = new GameObject("GameObject");
                    child.transform.SetParent(go.transform, false);
                    Build(ce, child, root, fills);
                }
            if (!e.TryGetProperty("components", out var comps)) return;
            foreach (var ce in comps.EnumerateArray())
            {
                Type type = FindType(ce.GetProperty("type").GetString());
                Component c = go.GetComponent(type) ?? go.AddComponent(type);
                if (c is Behaviour b && ce.TryGetProperty("enabled", out var en)) b.m_Enabled = en.GetBoolean();
                if (!ce.TryGetProperty("fields", out var fields)) continue;
                JsonElement f = fields.Clone();
                fills.Add(() => SetMembers(c, f, root));
            }
        }

        static void SetMembers(object target, JsonElement fields, GameObject root)
        {
            foreach (var prop in fields.EnumerateObject())
            {
                Type t = target.GetType();
                FieldInfo f = t.GetField(prop.Name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                if (f != null) { f.SetValue(target, Convert(prop.Value, f.FieldType, root)); continue; }
                PropertyInfo pi = t.GetProperty(prop.Name);
                if (pi == null) throw new ArgumentException("No member " + prop.Name + " on " + t.Name);
                pi.SetValue(target, Convert(prop.Value, pi.PropertyType, root));
            }
        }

        static Type FindType(string name)
        {
            foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type t = asm.GetType(name) ?? asm.GetType("UnityEngine." + name);
                if (t != null) return t;
            }
            throw new ArgumentException("Unknown component type " + name);
        }

        static object Convert(JsonElement e, Type type, GameObject root)
        {
            if (e.ValueKind == JsonValueKind.Null) return null;
            if (type == typeof(string)) return e.GetString();
            if (type == typeof(bool)) return e.GetBoolean();
            if (type == typeof(int)) return e.GetInt32();
            if (type == typeof(float)) return e.GetSingle();
            if (type == typeof(double)) return e.GetDouble();
            if (type.IsEnum) return e.ValueKind == JsonValueKind.Number ? Enum.ToObject(type, e.GetInt32()) : Enum.Parse(type, e.GetString());
            if (type == typeof(LayerMask)) return (LayerMask)e.GetInt32();
            if (type == typeof(Vector2) || type == typeof(Vector3) || type == typeof(Vector4) || type == typeof(Color) || type == typeof(Quaternion))
            {
                float[] v = e.EnumerateArray().Select(x => x.GetSingle()).Concat(new float[4]).ToArray();
                if (type == typeof(Vector2)) return new Vector2(v[0], v[1]);
                if (type == typeof(Vector3)) return new Vector3(v[0], v[1], v[2]);
                if (type == typeof(Vector4)) return new Vector4(v[0], v[1], v[2], v[3]);
                if (type == typeof(Quaternion)) return Quaternion.Euler(v[0], v[1], v[2]);
                return new Color(v[0], v[1], v[2], e.GetArrayLength() > 3 ? v[3] : 1f);
            }
            if (typeof(Object).IsAssignableFrom(type))
            {
                if (e.TryGetProperty("resource", out var res))
                {
                    var prefab = (GameObject)Load(res.GetString());
                    return type == typeof(GameObject) || type == typeof(Object) ? prefab : (object)prefab.GetComponent(type);
                }
                string path = e.GetProperty("ref").GetString();
                Transform t = path == "" ? root.transform : root.transform.Find(path);
                if (type == typeof(GameObject)) return t.gameObject;
                return t.GetComponent(e.TryGetProperty("type", out var ct) ? FindType(ct.GetString()) : type);
            }
            if (type.IsArray)
            {
                var items = e.EnumerateArray().Select(x => Convert(x, type.GetElementType(), root)).ToList();
                Array a = Array.CreateInstance(type.GetElementType(), items.Count);
                for (int i = 0; i < items.Count; i++) a.SetValue(items[i], i);
                return a;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(type);
                foreach (var x in e.EnumerateArray()) list.Add(Convert(x, type.GetGenericArguments()[0], root));
                return list;
            }
            object o = Activator.CreateInstance(type);
            SetMembers(o, e, root);
            return o;
        }
    }
}
