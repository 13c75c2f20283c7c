using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Small builders for the scenes and prefabs: what a Unity scene file would hold, made in code.
/// </summary>
public static class Build
{
    /// <summary>
    /// A new object under parent (or at the scene root), at a local position, on a layer.
    /// Under a prefab (Host.Prefab) it is part of that asset.
    /// </summary>
    public static GameObject Obj(string name, Transform parent = null, float x = 0, float y = 0, int layer = 0)
    {
        GameObject go = new GameObject(name);
        go.layer = layer;
        if (parent != null)
        {
            go.transform.SetParent(parent);
        }
        go.transform.localPosition = new Vector3(x, y, 0);
        return go;
    }

    /// <summary>
    /// Adds a component and sets its fields by name, as the serializer sets private
    /// [SerializeField] fields: Add&lt;Weapon&gt;(go, "m_FireRate", 4f, "m_Type", 0).
    /// </summary>
    public static T Add<T>(GameObject go, params object[] fields) where T : Component
    {
        T c = go.GetComponent<T>();
        if (c == null || c.GetType() != typeof(T))
        {
            c = go.AddComponent<T>();
        }
        for (int i = 0; i + 1 < fields.Length; i += 2)
        {
            Set(c, (string)fields[i], fields[i + 1]);
        }
        return c;
    }

    /// <summary>
    /// Sets a field by name on target, looking through its base classes. An object[] value is
    /// turned into an array (or List) of the field's element type.
    /// </summary>
    public static void Set(object target, string field, object value)
    {
        FieldInfo f = null;
        for (Type t = target.GetType(); t != null && f == null; t = t.BaseType)
        {
            f = t.GetField(field, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly);
        }
        if (f == null)
        {
            throw new ArgumentException(target.GetType().Name + " has no field " + field);
        }
        f.SetValue(target, Convert(value, f.FieldType));
    }

    static object Convert(object value, Type type)
    {
        if (value is object[] items && type != typeof(object[]))
        {
            Type element = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
            Array array = Array.CreateInstance(element, items.Length);
            for (int i = 0; i < items.Length; i++)
            {
                array.SetValue(Convert(items[i], element), i);
            }
            if (type.IsArray)
            {
                return array;
            }
            return Activator.CreateInstance(type, array);
        }
        if (value is GameObject go && typeof(Component).IsAssignableFrom(type))
        {
            return go.GetComponent(type);
        }
        if (value is Component c && type == typeof(GameObject))
        {
            return c.gameObject;
        }
        if (value is IConvertible && type.IsPrimitive && value.GetType() != type)
        {
            return System.Convert.ChangeType(value, type);
        }
        return value;
    }

    /// <summary>
    /// A blank placeholder sprite.
    /// </summary>
    public static Sprite Sprite(string name)
    {
        Sprite s = new Sprite();
        s.name = name;
        return s;
    }

    /// <summary>
    /// An object with a SpriteRenderer showing a blank sprite of that name.
    /// </summary>
    public static GameObject SpriteObj(string name, Transform parent = null, float x = 0, float y = 0, int layer = 0)
    {
        GameObject go = Obj(name, parent, x, y, layer);
        go.AddComponent<SpriteRenderer>().sprite = Sprite(name);
        return go;
    }
}
