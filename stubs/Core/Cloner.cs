// Stand-in for Unity (UnityEngine): Object.Instantiate as a live deep copy; references that pointed inside the
// original point inside the copy (fields, arrays, lists and [Serializable] nested objects), as Unity does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class Cloner
    {
        static readonly Assembly stubs = typeof(Object).Assembly;

        internal static Object Instantiate(Object original, Transform parent, Vector3? position, Quaternion? rotation)
        {
            // Unlike Unity, whose Instantiate copies any Object, including a ScriptableObject, and
            // throws an ArgumentException for a null original, this stub takes only a GameObject
            // or a component: anything else fails on the cast to Component, and null throws a
            // NullReferenceException.
            GameObject src = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<Object, Object>();
            Engine.buildDepth++;
            GameObject clone;
            try
            {
                clone = CloneObject(src, map);
                foreach (var pair in map.ToList())
                    if (pair.Key is Component c) CopyFields(c, pair.Value, map);
                clone.name = src.name + "(Clone)";
                if (parent != null) clone.transform.SetParent(parent, false);
                if (position.HasValue) clone.transform.position = position.Value;
                if (rotation.HasValue) clone.transform.rotation = rotation.Value;
            }
            finally { Engine.buildDepth--; }
            if (Engine.buildDepth == 0) Engine.FinishBuild();
            return map[original];
        }

        static GameObject CloneObject(GameObject src, Dictionary<Object, Object> map)
        {
            var go = new GameObject(true) { tag = src.tag, layer = src.layer };
            go.name = src.name;
            go.activeSelfField = src.activeSelfField;
            map[src] = go;
            foreach (Component c in src.components)
            {
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.gameObjectField = go;
                if (copy is Transform t) go.AddTransform(t);
                else go.components.Add(copy);
                if (c is Behaviour b) ((Behaviour)copy).enabled = b.enabled;
                map[c] = copy;
            }
            foreach (Transform child in src.transform.children)
            {
                GameObject cc = CloneObject(child.gameObject, map);
                cc.transform.parentField = go.transform;
                go.transform.children.Add(cc.transform);
            }
            return go;
        }

        static bool Serialized(FieldInfo f, bool stubType)
        {
            if (f.IsStatic || f.IsLiteral || f.IsNotSerialized) return false;
            if (stubType) return true;
            if (f.IsInitOnly) return false;
            if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) return false;
            return SerializableType(f.FieldType);
        }

        static bool SerializableType(Type t)
        {
            if (t.IsArray) return t.GetArrayRank() == 1 && SerializableElement(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return SerializableElement(t.GetGenericArguments()[0]);
            return SerializableElement(t);
        }
        static bool SerializableElement(Type t) =>
            t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)
            || (t.Assembly == stubs && t.IsValueType) || (t.IsSerializable && !typeof(Delegate).IsAssignableFrom(t) && !t.IsGenericType)
            || (t.Assembly == stubs && t.GetCustomAttribute<SerializableAttribute>() != null);

        internal static void CopyFields(object src, object dst, Dictionary<Object, Object> map)
        {
            for (Type k = src.GetType(); k != null && k != typeof(Object) && k != typeof(object); k = k.BaseType)
            {
                bool stubType = k.Assembly == stubs;
                foreach (FieldInfo f in k.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (Serialized(f, stubType)) f.SetValue(dst, CopyValue(f.GetValue(src), map));
            }
        }

        static object CopyValue(object v, Dictionary<Object, Object> map)
        {
            switch (v)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out Object m) ? m : o;
                case string _: return v;
                case Delegate _: return v;
                case Array a:
                    {
                        Array copy = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                        for (int i = 0; i < a.Length; i++) copy.SetValue(CopyValue(a.GetValue(i), map), i);
                        return copy;
                    }
                case IList list when v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>):
                    {
                        var copy = (IList)Activator.CreateInstance(v.GetType());
                        foreach (object e in list) copy.Add(CopyValue(e, map));
                        return copy;
                    }
            }
            Type t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || t.IsValueType) return v;
            if (t.IsSerializable || t.Assembly == stubs)
            {
                object copy = Activator.CreateInstance(t, true);
                CopyFields(v, copy, map);
                return copy;
            }
            return v;
        }
    }
}
