// Stand-in for Unity (UnityEngine): Resources.Load. A Sprite or AudioClip is a blank placeholder named
// by its path; a ScriptableObject is read from Resources/<path>.json beside the program, its name and fields
// (public and [SerializeField]) filled by name: an inline object makes a nested ScriptableObject, a string in a
// Sprite field a placeholder, and a string in a ScriptableObject field the asset at that path.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<(string, Type), Object> cache = new Dictionary<(string, Type), Object>();

        static Resources() => Host.ResetHooks += () => cache.Clear();

        public static string Folder => Path.Combine(AppContext.BaseDirectory, "Resources");

        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));

        /// <summary>
        /// Any other asset type, such as a prefab or a texture, gives null here, where Unity loads
        /// it from the project's Resources folders.
        /// </summary>
        public static Object Load(string path, Type type)
        {
            if (cache.TryGetValue((path, type), out Object cached)) return cached;
            Object result = null;
            // A sprite or a clip comes back for any path, even one with no asset behind it, where
            // Unity returns null for a path it cannot find.
            if (type == typeof(Sprite)) result = new Sprite { name = Path.GetFileName(path) };
            else if (type == typeof(AudioClip)) result = new AudioClip { name = Path.GetFileName(path) };
            else if (typeof(ScriptableObject).IsAssignableFrom(type))
            {
                string file = Path.Combine(Folder, path + ".json");
                if (File.Exists(file))
                {
                    using JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file));
                    result = ReadAsset(doc.RootElement, type, Path.GetFileName(path));
                }
            }
            if (result != null) cache[(path, type)] = result;
            return result;
        }

        static ScriptableObject ReadAsset(JsonElement e, Type type, string defaultName)
        {
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            so.name = e.TryGetProperty("name", out JsonElement n) ? n.GetString() : defaultName;
            Fill(so, e);
            Engine.Invoke(so, "Awake");
            Engine.Invoke(so, "OnEnable");
            return so;
        }

        static void Fill(object target, JsonElement e)
        {
            foreach (JsonProperty p in e.EnumerateObject())
            {
                FieldInfo f = Host.FindField(target.GetType(), p.Name);
                if (f == null || f.IsStatic) continue;
                f.SetValue(target, Read(p.Value, f.FieldType));
            }
        }

        static object Read(JsonElement e, Type t)
        {
            if (e.ValueKind == JsonValueKind.Null) return t.IsValueType ? Activator.CreateInstance(t) : null;
            if (t == typeof(string)) return e.GetString();
            if (t.IsEnum) return e.ValueKind == JsonValueKind.String ? Enum.Parse(t, e.GetString()) : Enum.ToObject(t, e.GetInt32());
            if (t == typeof(bool)) return e.GetBoolean();
            if (t.IsPrimitive) return Convert.ChangeType(e.GetDouble(), t);
            if (t == typeof(Color))
            {
                if (e.ValueKind == JsonValueKind.String) { ColorUtility.TryParseHtmlString(e.GetString(), out Color c); return c; }
                return new Color(Num(e, "r"), Num(e, "g"), Num(e, "b"), e.TryGetProperty("a", out _) ? Num(e, "a") : 1f);
            }
            if (t == typeof(Vector2)) return new Vector2(Num(e, "x"), Num(e, "y"));
            if (t == typeof(Vector3)) return new Vector3(Num(e, "x"), Num(e, "y"), Num(e, "z"));
            if (t.IsArray)
            {
                Type et = t.GetElementType();
                var items = new List<object>();
                foreach (JsonElement item in e.EnumerateArray()) items.Add(Read(item, et));
                Array a = Array.CreateInstance(et, items.Count);
                for (int i = 0; i < items.Count; i++) a.SetValue(items[i], i);
                return a;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(t);
                foreach (JsonElement item in e.EnumerateArray()) list.Add(Read(item, t.GetGenericArguments()[0]));
                return list;
            }
            if (t == typeof(Sprite) || t == typeof(AudioClip)) return Load(e.GetString(), t);
            if (typeof(ScriptableObject).IsAssignableFrom(t))
                return e.ValueKind == JsonValueKind.String ? Load(e.GetString(), t) : ReadAsset(e, t, t.Name);
            if (typeof(Object).IsAssignableFrom(t)) return null;
            object o = Activator.CreateInstance(t, true);
            Fill(o, e);
            return o;
        }

        static float Num(JsonElement e, string p) => e.TryGetProperty(p, out JsonElement v) ? v.GetSingle() : 0f;
    }
}
