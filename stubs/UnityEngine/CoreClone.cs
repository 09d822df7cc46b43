// Stand-in for Unity's serializer: fields as the serializer leaves them, and Instantiate's deep clone with remapped references.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    static class Serializer
    {
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Dictionary<Type, FieldInfo[]> cache = new Dictionary<Type, FieldInfo[]>();

        static bool IsEngineType(Type t) => t.Namespace != null && (t.Namespace.StartsWith("UnityEngine") || t.Namespace.StartsWith("TMPro"));

        static bool IsCore(Type t) => t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour)
                                      || t == typeof(ScriptableObject) || t == typeof(object) || typeof(Transform).IsAssignableFrom(t);

        /// Fields the serializer keeps: public or [SerializeField] ones of user types, every non-delegate field of engine types.
        internal static FieldInfo[] SerializedFields(Type type)
        {
            if (cache.TryGetValue(type, out var found)) return found;
            var list = new List<FieldInfo>();
            for (var t = type; t != null && !IsCore(t); t = t.BaseType)
                foreach (var f in t.GetFields(Fields))
                {
                    if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute)) || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                    if (IsEngineType(t) || ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && IsSerializable(f.FieldType)))
                        list.Add(f);
                }
            return cache[type] = list.ToArray();
        }

        static bool IsSerializable(Type t)
        {
            if (t.IsArray) return IsSerializable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializable(t.GetGenericArguments()[0]);
            return t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || IsEngineType(t)
                   || (t.IsDefined(typeof(SerializableAttribute), false) && !(t.Namespace ?? "").StartsWith("System"));
        }

        static bool IsPlainClass(Type t) => t.IsClass && !t.IsAbstract && t != typeof(string) && !typeof(Object).IsAssignableFrom(t)
                                            && !t.IsArray && !(t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>));

        /// Null strings, lists, arrays and serializable class fields get the empty values the serializer gives them.
        internal static void InitFields(object obj, int depth = 0)
        {
            if (depth > 7) return;
            foreach (var f in SerializedFields(obj.GetType()))
            {
                if (f.GetValue(obj) != null || f.FieldType.IsValueType) continue;
                var value = Empty(f.FieldType, depth);
                if (value != null) f.SetValue(obj, value);
            }
        }

        static object Empty(Type t, int depth)
        {
            if (t == typeof(string)) return "";
            if (t.IsArray) return Array.CreateInstance(t.GetElementType(), 0);
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Activator.CreateInstance(t);
            if (!IsPlainClass(t) || !t.IsDefined(typeof(SerializableAttribute), false) || t.GetConstructor(Type.EmptyTypes) == null) return null;
            var value = Activator.CreateInstance(t);
            InitFields(value, depth + 1);
            return value;
        }

        /// Copies a serialized value: references to objects inside the cloned hierarchy go to their clones.
        internal static object Copy(object value, Dictionary<Object, Object> map, int depth = 0)
        {
            switch (value)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out var clone) ? clone : o;
                case string _: return value;
            }
            var t = value.GetType();
            if (t.IsPrimitive || t.IsEnum) return value;
            if (value is Array array)
            {
                var copy = Array.CreateInstance(t.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++) copy.SetValue(Copy(array.GetValue(i), map, depth), i);
                return copy;
            }
            if (value is IList list && t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var copy = (IList)Activator.CreateInstance(t);
                foreach (var item in list) copy.Add(Copy(item, map, depth));
                return copy;
            }
            if (depth > 7 || t.GetConstructor(Type.EmptyTypes) == null && !t.IsValueType) return value;
            if (!t.IsValueType && !IsEngineType(t) && !t.IsDefined(typeof(SerializableAttribute), false)) return value;
            var result = Activator.CreateInstance(t);
            CopyFields(value, result, map, depth + 1);
            return result;
        }

        internal static void CopyFields(object from, object to, Dictionary<Object, Object> map, int depth = 0)
        {
            foreach (var f in SerializedFields(from.GetType()))
                f.SetValue(to, Copy(f.GetValue(from), map, depth));
        }
    }

    static class Cloner
    {
        internal static Object Clone(Object original, Transform parent)
        {
            if (original is ScriptableObject so)
            {
                var copy = (ScriptableObject)Activator.CreateInstance(so.GetType(), true);
                Serializer.CopyFields(so, copy, new Dictionary<Object, Object>());
                copy.name = so.name + "(Clone)";
                return copy;
            }
            var sourceRoot = original is Component c ? c.gameObject : (GameObject)original;
            var map = new Dictionary<Object, Object>();
            GameObject root = null;
            // Unity runs Awake and OnEnable for the clone before Instantiate returns. Here that
            // holds only outside another Build; inside one, such as a scene load, they wait until
            // the outer build ends.
            Host.Build(() =>
            {
                root = CloneTree(sourceRoot, map);
                root.name = sourceRoot.name + "(Clone)";
                foreach (var pair in map.Where(p => p.Key is Component && !(p.Key is Transform)))
                    Serializer.CopyFields(pair.Key, pair.Value, map);
                if (parent != null) root.transform.SetParent(parent, false);
            });
            return map[original];
        }

        static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            var go = new GameObject(source.name, source.transform is RectTransform ? new[] { typeof(RectTransform) } : new Type[0]);
            map[source] = go;
            map[source.transform] = go.transform;
            go.layer = source.layer;
            go.tag = source.tag;
            if (!source.activeSelf) go.SetActive(false);
            source.transform.CopyTo(go.transform);
            foreach (var c in source.components.Where(c => !c.destroyed && !(c is Transform)))
            {
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.Attach(go);
                go.components.Add(copy);
                Host.Register(copy);
                if (c is Behaviour b) ((Behaviour)copy).enabled = b.enabled;
                map[c] = copy;
            }
            foreach (var child in source.transform.Children.ToList())
                CloneTree(child.gameObject, map).transform.SetParent(go.transform, false);
            return go;
        }
    }
}
