// Stand-in for the engine's Instantiate: clones an object tree and copies the serialized fields, remapping references into the tree.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Cloner
    {
        static readonly Assembly engine = typeof(Object).Assembly;
        static readonly object Skip = new object();
        static readonly Dictionary<Type, bool> plain = new Dictionary<Type, bool>();
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        internal static Object Instantiate(Object original, Transform parent, bool worldPositionStays, Vector3? position, Quaternion? rotation)
        {
            if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var srcGo = original as GameObject ?? (original as Component)?.gameObject;
            if (srcGo == null)
            {
                var copy = (Object)Activator.CreateInstance(original.GetType(), true);
                map[original] = copy;
                CopyFields(original, copy, typeof(Object), map);
                copy.name = original.name + "(Clone)";
                return copy;
            }

            var clone = CloneTree(srcGo, map);
            clone.name = srcGo.name + "(Clone)";
            foreach (var pair in map.ToList())
                if (pair.Key is Component c && c is not Transform)
                {
                    CopyFields(c, (Component)pair.Value, c is MonoBehaviour ? typeof(MonoBehaviour) : c is Behaviour ? typeof(Behaviour) : typeof(Component), map);
                    if (c is Behaviour b) ((Behaviour)pair.Value).enabled = b.enabled;
                }

            Transform src = srcGo.transform, t = clone.transform;
            if (parent != null) t.Attach(parent);
            if (position.HasValue) { t.position = position.Value; t.rotation = rotation.Value; }
            else if (parent == null || worldPositionStays)
            {
                var ps = parent == null ? new Vector3(1, 1, 1) : parent.lossyScale;
                var s = src.lossyScale;
                t.position = src.position;
                t.rotation = src.rotation;
                t.localScale = new Vector3(ps.x == 0 ? 0 : s.x / ps.x, ps.y == 0 ? 0 : s.y / ps.y, ps.z == 0 ? 0 : s.z / ps.z);
            }

            Register(clone);
            return (Object)map[original];
        }

        static GameObject CloneTree(GameObject src, Dictionary<object, object> map)
        {
            var go = new GameObject(src.name) { tag = src.tag, layer = src.layer };
            go.activeSelf = src.activeSelf;
            if (src.transform is RectTransform) go.transform.ReplaceWith(new RectTransform());
            go.transform.localPosition = src.transform.localPosition;
            go.transform.localRotation = src.transform.localRotation;
            go.transform.localScale = src.transform.localScale;
            map[src] = go;
            map[src.transform] = go.transform;
            foreach (var c in src.components)
            {
                if (c is Transform) continue;
                var nc = (Component)Activator.CreateInstance(c.GetType(), true);
                nc.gameObject = go;
                go.components.Add(nc);
                map[c] = nc;
            }
            foreach (var child in src.transform.children)
                CloneTree(child.gameObject, map).transform.Attach(go.transform);
            return go;
        }

        static void Register(GameObject go)
        {
            foreach (var c in go.components.ToList())
                if (c is not Transform && !c.destroyed && c.gameObject == go) Engine.Added(c);
            foreach (var child in go.transform.children.ToList()) Register(child.gameObject);
        }

        /// <summary>Copies the serialized fields of every class from the object's own type down to (not including) stop.</summary>
        static void CopyFields(object src, object dst, Type stop, Dictionary<object, object> map, int depth = 0)
        {
            for (var type = src.GetType(); type != null && type != stop && type != typeof(object); type = type.BaseType)
                foreach (var f in type.GetFields(Fields))
                {
                    if (!Serialized(f)) continue;
                    var v = Copy(f.GetValue(src), map, depth);
                    if (v != Skip) f.SetValue(dst, v);
                }
        }

        /// <summary>Engine types: every field not [NonSerialized]. Scripts: public or [SerializeField], not readonly, of a serializable type.</summary>
        static bool Serialized(FieldInfo f)
        {
            if (f.IsDefined(typeof(NonSerializedAttribute), false)) return false;
            if (f.DeclaringType.Assembly == engine) return true;
            return (f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && !f.IsInitOnly && SerializableType(f.FieldType);
        }

        static bool SerializableType(Type t)
        {
            // Nested collections such as List<List<int>> or int[][] pass this test and get copied;
            // Unity's serializer skips such fields.
            if (t.IsArray) return t.GetArrayRank() == 1 && SerializableType(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return SerializableType(t.GetGenericArguments()[0]);
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (typeof(Delegate).IsAssignableFrom(t) || t.IsInterface || t.IsAbstract || t == typeof(object)) return false;
            return (t.IsValueType && t.Assembly == engine) || t.IsDefined(typeof(SerializableAttribute), false);
        }

        static object Copy(object value, Dictionary<object, object> map, int depth)
        {
            // A null field of a serializable class stays null in the copy; Unity's serializer does
            // not keep null for such classes and gives the clone a new default instance.
            if (value == null) return null;
            if (value is Object o) return map.TryGetValue(o, out var c) ? c : o;
            var type = value.GetType();
            if (type.IsPrimitive || type.IsEnum || value is string || value is Delegate || IsPlain(type)) return value;
            if (depth > 10) return Skip;
            if (value is Array a)
            {
                var n = Array.CreateInstance(type.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) n.SetValue(Copy(a.GetValue(i), map, depth + 1) is var e && e != Skip ? e : null, i);
                return n;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(type);
                foreach (var item in (IList)value) { var e = Copy(item, map, depth + 1); list.Add(e == Skip ? null : e); }
                return list;
            }
            if (!type.IsValueType && type.Assembly != engine && !type.IsDefined(typeof(SerializableAttribute), false)) return Skip;
            var copy = type.IsValueType ? value : type.GetConstructor(Fields & ~BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(type, true) : RuntimeHelpers.GetUninitializedObject(type);
            CopyFields(value, copy, typeof(object), map, depth + 1);
            return copy;
        }

        /// <summary>A struct made only of primitives, enums and such structs (Vector3, Color...): copied as it is.</summary>
        static bool IsPlain(Type t)
        {
            if (!t.IsValueType) return false;
            if (t.IsPrimitive || t.IsEnum) return true;
            if (plain.TryGetValue(t, out var p)) return p;
            plain[t] = false;
            return plain[t] = t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).All(f => IsPlain(f.FieldType));
        }
    }
}
