// Stand-in for the Unity engine: Instantiate's copy of an object tree. Serialized fields are copied
// (the engine's own components copy all their data), references into the copied tree point at the copy,
// and Awake and OnEnable run once the copy is placed.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    static class Cloner
    {
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        internal static Object Copy(GameObject source, Object original, Transform parent, (Vector3 position, Quaternion rotation)? place, bool world)
        {
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            bool was = Engine.buildingPrefab;
            Engine.buildingPrefab = true;
            GameObject root;
            try { root = CopyTree(source, map); }
            finally { Engine.buildingPrefab = was; }
            root.name = source.name + "(Clone)";
            foreach (var pair in map.ToList())
                if (pair.Key is Component from && !(from is Transform)) CopyFields(from, pair.Value, from.GetType(), map);
            foreach (var t in root.transform.Tree()) t.gameObject.isPrefab = false;
            Engine.suspended++;
            try
            {
                root.transform.SetParent(parent, false);
                if (place is var (p, r)) { root.transform.position = p; root.transform.rotation = r; }
                else if (parent == null || world) { root.transform.position = source.transform.position; root.transform.rotation = source.transform.rotation; }
            }
            finally { Engine.suspended--; }
            if (root.activeInHierarchy) Engine.ActivationChanged(root, true);
            return (Object)map[original];
        }

        static GameObject CopyTree(GameObject source, Dictionary<object, object> map)
        {
            var go = new GameObject(source.name, source.transform is RectTransform ? new[] { typeof(RectTransform) } : new Type[0]);
            go.tag = source.tag;
            go.layer = source.layer;
            go.activeSelfFlag = source.activeSelf;
            map[source] = go;
            Transform from = source.transform, to = go.transform;
            to.localPosition = from.localPosition; to.localRotation = from.localRotation; to.localScale = from.localScale;
            if (from is RectTransform rf) ((RectTransform)to).sizeDelta = rf.sizeDelta;
            map[from] = to;
            foreach (var c in source.components.Skip(1).Where(c => !c.destroyed))
            {
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                go.Attach(copy);
                if (c is Behaviour b) ((Behaviour)copy).enabled = b.enabled;
                map[c] = copy;
            }
            foreach (Transform child in from)
                CopyTree(child.gameObject, map).transform.SetParent(to, false);
            return go;
        }

        static bool EngineType(Type t) => t.Assembly == typeof(Object).Assembly;

        static void CopyFields(object from, object to, Type type, Dictionary<object, object> map)
        {
            for (Type t = type; t != null && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(Fields))
                {
                    if (f.IsInitOnly && !EngineType(t) || f.IsLiteral) continue;
                    bool serialized = EngineType(t) && !f.IsNotSerialized || f.IsPublic && !f.IsNotSerialized || f.IsDefined(typeof(SerializeField));
                    if (!serialized || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                    f.SetValue(to, Value(f.GetValue(from), map));
                }
        }

        static object Value(object v, Dictionary<object, object> map)
        {
            if (v is Delegate d)
                return d.Target is Object target && map.TryGetValue(target, out var bound) ? Delegate.CreateDelegate(d.GetType(), bound, d.Method) : d;
            if (v == null || v is string || v.GetType().IsPrimitive || v.GetType().IsEnum) return v;
            if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
            // Plain objects reached twice map to one copy, so references stay shared in the clone;
            // Unity's default serializer gives each field its own copy of a plain serializable
            // class.
            if (map.TryGetValue(v, out var done)) return done;
            Type type = v.GetType();
            if (v is Array a)
            {
                var copy = Array.CreateInstance(type.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) copy.SetValue(Value(a.GetValue(i), map), i);
                return copy;
            }
            if (v is IList list && type.IsGenericType)
            {
                var copy = (IList)Activator.CreateInstance(type);
                foreach (var item in list) copy.Add(Value(item, map));
                return copy;
            }
            // Dictionaries are copied entry by entry (keys kept as they are), whereas Unity does
            // not serialize dictionaries, so its clone gets the field's initial value.
            if (v is IDictionary dict)
            {
                var copy = (IDictionary)Activator.CreateInstance(type);
                foreach (DictionaryEntry e in dict) copy[e.Key] = Value(e.Value, map);
                return copy;
            }
            // A non-serializable class is kept as the same object, so original and copy share it;
            // Unity would not serialize such a field at all, leaving the copy with its
            // initializer's value.
            if (!type.IsValueType && !type.IsSerializable && !EngineType(type)) return v;
            object clone = type.IsValueType ? v : Activator.CreateInstance(type, true);
            if (!type.IsValueType) map[v] = clone;
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(Fields))
                    if (!f.IsLiteral && !typeof(Delegate).IsAssignableFrom(f.FieldType) || EngineType(t)) f.SetValue(clone, Value(f.GetValue(v), map));
            return clone;
        }
    }
}
