// Stand-in for the Unity engine's serializer as Instantiate uses it: a fresh component of each type,
// then every public or [SerializeField] field copied; [Serializable] classes, arrays and lists
// deep-copied; references into the copied hierarchy pointed at the copies.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Serializer
    {
        static Dictionary<Type, List<FieldInfo>> s_Fields = new Dictionary<Type, List<FieldInfo>>();

        static List<FieldInfo> Fields(Type type)
        {
            if (!s_Fields.TryGetValue(type, out List<FieldInfo> list))
            {
                list = new List<FieldInfo>();
                for (Type t = type; t != null && t != typeof(Object); t = t.BaseType)
                {
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly))
                    {
                        bool marked = f.IsPublic || f.IsDefined(typeof(SerializeField), false);
                        if (marked && !f.IsInitOnly && !f.IsNotSerialized && Serializable(f.FieldType))
                        {
                            list.Add(f);
                        }
                    }
                }
                s_Fields[type] = list;
            }
            return list;
        }

        static bool IsClass(Type t)
        {
            return t.IsClass && t.IsSerializable && !typeof(Object).IsAssignableFrom(t) && !typeof(Delegate).IsAssignableFrom(t)
                && t != typeof(string) && (t.Namespace == null || !t.Namespace.StartsWith("System"));
        }

        static bool Serializable(Type t)
        {
            if (t.IsArray)
            {
                return t.GetArrayRank() == 1 && Serializable(t.GetElementType());
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                return Serializable(t.GetGenericArguments()[0]);
            }
            // Any value type passes this check. So a struct field without [Serializable] is still
            // copied by Instantiate here, unlike Unity, which skips custom structs that lack the
            // attribute.
            return t.IsPrimitive || t.IsEnum || t == typeof(string) || t.IsValueType || typeof(Object).IsAssignableFrom(t) || IsClass(t);
        }

        /// <summary>What the serializer gives an unset field: empty arrays, lists, strings and classes.</summary>
        internal static void FillDefaults(object target, int depth = 0)
        {
            foreach (FieldInfo f in Fields(target.GetType()))
            {
                Type t = f.FieldType;
                if (f.GetValue(target) != null || typeof(Object).IsAssignableFrom(t))
                {
                    continue;
                }
                if (t.IsArray)
                {
                    f.SetValue(target, Array.CreateInstance(t.GetElementType(), 0));
                }
                else if (t == typeof(string))
                {
                    f.SetValue(target, "");
                }
                else if (t.IsGenericType || (IsClass(t) && t != target.GetType()))
                {
                    object value = Activator.CreateInstance(t, true);
                    f.SetValue(target, value);
                    if (!t.IsGenericType && depth < 7)
                    {
                        FillDefaults(value, depth + 1);
                    }
                }
            }
        }

        internal static Object Clone(Object original)
        {
            GameObject source = original is GameObject g ? g : ((Component)original).gameObject;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            bool building = Engine.s_Building;
            Engine.s_Building = true;
            GameObject copy;
            try
            {
                copy = CopyObject(source, null, map);
                copy.name = source.name + "(Clone)";
                copy.transform.m_LocalPosition = source.transform.position;
                copy.transform.m_LocalRotation = source.transform.rotation;
                copy.transform.m_LocalScale = source.transform.lossyScale;
                foreach (KeyValuePair<Object, Object> pair in map)
                {
                    if (pair.Key is Component && !(pair.Key is Transform))
                    {
                        foreach (FieldInfo f in Fields(pair.Key.GetType()))
                        {
                            f.SetValue(pair.Value, Copy(f.GetValue(pair.Key), map));
                        }
                    }
                }
            }
            finally
            {
                Engine.s_Building = building;
            }
            if (!building && copy.activeInHierarchy)
            {
                Engine.Activate(copy, true);
            }
            return map[original];
        }

        static GameObject CopyObject(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            GameObject copy = new GameObject(source.name);
            map[source] = copy;
            map[source.transform] = copy.transform;
            copy.layer = source.layer;
            copy.m_ActiveSelf = source.m_ActiveSelf;
            if (parent != null)
            {
                copy.transform.SetParent(parent, false);
            }
            copy.transform.m_LocalPosition = source.transform.m_LocalPosition;
            copy.transform.m_LocalRotation = source.transform.m_LocalRotation;
            copy.transform.m_LocalScale = source.transform.m_LocalScale;
            foreach (Component c in source.m_Components)
            {
                if (!(c is Transform) && !c.m_Destroyed)
                {
                    Component n = (Component)Activator.CreateInstance(c.GetType(), true);
                    copy.Attach(n);
                    map[c] = n;
                }
            }
            foreach (Transform child in source.transform)
            {
                CopyObject(child.gameObject, copy.transform, map);
            }
            return copy;
        }

        static object Copy(object value, Dictionary<Object, Object> map)
        {
            if (value == null)
            {
                return null;
            }
            if (value is Object o)
            {
                return map.TryGetValue(o, out Object mapped) ? mapped : o;
            }
            Type t = value.GetType();
            if (value is Array array)
            {
                Array result = Array.CreateInstance(t.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    result.SetValue(Copy(array.GetValue(i), map), i);
                }
                return result;
            }
            if (value is IList list && t.IsGenericType)
            {
                IList result = (IList)Activator.CreateInstance(t);
                foreach (object item in list)
                {
                    result.Add(Copy(item, map));
                }
                return result;
            }
            if (IsClass(t))
            {
                object result = Activator.CreateInstance(t, true);
                foreach (FieldInfo f in Fields(t))
                {
                    f.SetValue(result, Copy(f.GetValue(value), map));
                }
                return result;
            }
            return value;
        }
    }
}
