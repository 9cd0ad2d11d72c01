// Stand-in for Unity's Instantiate: copies a whole hierarchy with its components' serialized
// field values and points references inside the copy at the copy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    static class Cloner
    {
        internal static Object Instantiate(Object original, Vector3? position, Quaternion? rotation)
        {
            if (ReferenceEquals(original, null)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            if (source == null)
            {
                var copy = (Object)RuntimeHelpers.GetUninitializedObject(original.GetType());
                // Every instance field is copied for an Object that is neither a GameObject nor a
                // component, including private and [NonSerialized]-free ones without
                // [SerializeField], because all is passed as true here. Unity's Instantiate copies
                // only the serialized fields of such an object, so its private unserialized fields
                // keep their defaults.
                CopyFields(original, copy, map, 0, true);
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var pairs = new List<KeyValuePair<Component, Component>>();
            GameObject clone = CopyObject(source, null, map, pairs);
            foreach (var p in pairs) CopyFields(p.Key, p.Value, map, 0, false);
            foreach (object o in map.Values) if (o is GameObject) ((GameObject)o).isAsset = false;
            clone.name = source.name + "(Clone)";
            if (position.HasValue) { clone.transform.position = position.Value; clone.transform.rotation = rotation.Value; }
            else if (source.transform.parent != null) { clone.transform.position = source.transform.position; clone.transform.rotation = source.transform.rotation; }
            Host.GoLive(clone);
            return original is GameObject ? clone : (Object)map[original];
        }

        static GameObject CopyObject(GameObject src, Transform parent, Dictionary<object, object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            var go = new GameObject(src.name, true) { tag = src.tag, layer = src.layer };
            go.activeSelfFlag = src.activeSelfFlag;
            map[src] = go;
            map[src.transform] = go.transform;
            Transform t = go.transform;
            t.localPosition = src.transform.localPosition; t.localRotation = src.transform.localRotation; t.localScale = src.transform.localScale;
            if (parent != null) { t.parentT = parent; parent.children.Add(t); }
            foreach (Component c in src.components)
            {
                if (c is Transform || c.destroyed) continue;
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.go = go;
                if (c is Behaviour) ((Behaviour)copy).enabledFlag = ((Behaviour)c).enabledFlag;
                go.components.Add(copy);
                map[c] = copy;
                pairs.Add(new KeyValuePair<Component, Component>(c, copy));
            }
            foreach (Transform child in src.transform.children) CopyObject(child.gameObject, t, map, pairs);
            return go;
        }

        static readonly Assembly engine = typeof(Object).Assembly;

        // Unity copies serialized fields: public or [SerializeField], not [NonSerialized], no delegates.
        static void CopyFields(object src, object dst, Dictionary<object, object> map, int depth, bool all)
        {
            for (Type t = src.GetType(); t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                bool engineType = t.Assembly == engine;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsNotSerialized || f.IsLiteral || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                    if (!all && !engineType && !f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                    f.SetValue(dst, CopyValue(f.GetValue(src), map, depth, engineType || all));
                }
            }
        }

        static object CopyValue(object v, Dictionary<object, object> map, int depth, bool engineType)
        {
            if (v == null) return null;
            object mapped;
            if (v is Object) return map.TryGetValue(v, out mapped) ? mapped : v;
            Type t = v.GetType();
            if (t.IsValueType || v is string) return v;
            if (v is Array)
            {
                var a = (Array)v;
                var copy = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) copy.SetValue(CopyValue(a.GetValue(i), map, depth, engineType), i);
                return copy;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(t);
                foreach (object o in (IList)v) list.Add(CopyValue(o, map, depth, engineType));
                return list;
            }
            if (t.IsSerializable && depth < 7 && !(v is Delegate))
            {
                object copy = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                    ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
                CopyFields(v, copy, map, depth + 1, false);
                return copy;
            }
            // In a field of a user type, a reference that is not an Object, array, List or
            // serializable class comes back null here, so the clone loses it. Unity does not
            // serialize such a field and leaves the clone with whatever its constructor or field
            // initializer set.
            return engineType ? v : null;
        }
    }
}
