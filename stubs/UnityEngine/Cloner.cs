// Plain stand-in for the Unity engine's Instantiate: a deep clone of an object with its children and
// components. Serialized fields are copied as the engine's serializer would (public or
// [SerializeField], of serializable types); a reference to an object inside the cloned tree points at
// its clone; other fields keep the values the new component's constructor gives them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    static class Cloner
    {
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Assembly Engine = typeof(Object).Assembly;

        internal static Object Clone(Object original, Transform parent, bool worldSpace, Vector3? position, Quaternion? rotation)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            var sourceGo = original as GameObject ?? (original as Component)?.gameObject;
            if (sourceGo == null)
            {
                var copy = (Object)original.ShallowCopy();
                copy.name = original.name + "(Clone)";
                return copy;
            }

            var map = new Dictionary<Object, Object>();
            var root = CopyTree(sourceGo, map);
            root.name = sourceGo.name + "(Clone)";
            foreach (var pair in map.ToList())
                if (pair.Key is Component from && !(from is Transform)) CopyFields(from, pair.Value, map);

            var t = root.transform;
            t.SetParentSilently(parent);
            if (position.HasValue)
            {
                t.position = position.Value;
                t.rotation = rotation.Value;
            }
            else if (parent != null && worldSpace)
            {
                t.position = sourceGo.transform.position;
                t.rotation = sourceGo.transform.rotation;
            }
            EngineHost.CloneAdded(root);
            return original is GameObject ? (Object)root : map[original];
        }

        static GameObject CopyTree(GameObject source, Dictionary<Object, Object> map)
        {
            var go = new GameObject(source.name, false) { tag = source.tag, layer = source.layer };
            if (!source.activeSelf) go.SetActiveSilently(false);
            map[source] = go;
            var st = source.transform;
            go.transform.localPosition = st.localPosition;
            go.transform.localRotation = st.localRotation;
            go.transform.localScale = st.localScale;
            map[st] = go.transform;
            foreach (var c in source.components)
            {
                if (c is Transform || c.destroyed) continue;
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                go.Attach(copy);
                map[c] = copy;
            }
            foreach (var child in st.children)
                CopyTree(child.gameObject, map).transform.SetParentSilently(go.transform);
            return go;
        }

        static void CopyFields(object from, object to, Dictionary<Object, Object> map)
        {
            for (var type = from.GetType(); type != null && type != typeof(Component) && type != typeof(Object) && type != typeof(object); type = type.BaseType)
            {
                bool engineType = type.Assembly == Engine;
                foreach (var f in type.GetFields(Fields))
                {
                    if (f.IsInitOnly || f.IsLiteral || f.IsNotSerialized) continue;
                    if (!engineType && !f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                    object value;
                    if (Convert(f.GetValue(from), f.FieldType, map, out value)) f.SetValue(to, value);
                }
            }
        }

        static bool Convert(object value, Type type, Dictionary<Object, Object> map, out object result)
        {
            result = value;
            if (typeof(Delegate).IsAssignableFrom(type)) return false;
            // Every value type is copied here, while Unity's serializer skips fields of custom
            // structs not marked Serializable and leaves them as the new component's constructor
            // sets them.
            if (value == null || value is string || type.IsValueType || type.IsEnum) return true;
            if (value is Object o)
            {
                Object mapped;
                if (map.TryGetValue(o, out mapped)) result = mapped;
                return true;
            }
            if (value is Array array)
            {
                var elementType = type.GetElementType();
                var copy = Array.CreateInstance(elementType, array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    object e;
                    if (!Convert(array.GetValue(i), elementType, map, out e)) return false;
                    copy.SetValue(e, i);
                }
                result = copy;
                return true;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var elementType = type.GetGenericArguments()[0];
                var copy = (IList)Activator.CreateInstance(type);
                foreach (var item in (IList)value)
                {
                    object e;
                    if (!Convert(item, elementType, map, out e)) return false;
                    copy.Add(e);
                }
                result = copy;
                return true;
            }
            var valueType = value.GetType();
            if (!valueType.IsSerializable && valueType.GetCustomAttribute<SerializableAttribute>() == null) return false;
            if (valueType.GetConstructor(Type.EmptyTypes) == null && valueType.Assembly != Engine) { result = RuntimeHelpers.GetUninitializedObject(valueType); }
            else result = Activator.CreateInstance(valueType, true);
            CopyFields(value, result, map);
            return true;
        }
    }
}
