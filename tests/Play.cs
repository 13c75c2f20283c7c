using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

// The engine stand-in is one process-wide world: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Runs the example's scenes as the program does: load a scene, feed script lines, run frames,
/// read the objects.
/// </summary>
public static class Play
{
    public static List<string> Log = new List<string>();

    /// <summary>A fresh world with the example's scenes, nobody signed in, one scene loaded.</summary>
    public static void Load(string scene)
    {
        Host.Reset();
        GameJolt.API.Core.MonoSingleton<GameJolt.API.Manager>.Instance.CurrentUser = null;
        Scenes.Register();
        Log.Clear();
        Host.Log = Log.Add;
        Host.LoadScene(scene);
    }

    /// <summary>Script lines as example/play.txt has them (wait, hold, tap, axis, type, ...).</summary>
    public static void Script(params string[] lines)
    {
        StringWriter output = new StringWriter();
        Runner.Run(lines, output);
        Host.Log = Log.Add;
    }

    public static void Frames(int count)
    {
        Host.Step(count);
    }

    public static T Find<T>() where T : Object
    {
        return Object.FindObjectOfType<T>();
    }

    public static T[] All<T>() where T : Object
    {
        return Object.FindObjectsOfType<T>();
    }

    /// <summary>A field by name, private ones too, as the inspector shows it.</summary>
    public static T Get<T>(object target, string field)
    {
        for (System.Type t = target.GetType(); t != null; t = t.BaseType)
        {
            FieldInfo f = t.GetField(field, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static | BindingFlags.DeclaredOnly);
            if (f != null)
            {
                return (T)f.GetValue(target);
            }
        }
        throw new System.ArgumentException(target.GetType().Name + " has no field " + field);
    }

    /// <summary>Calls a method by name, private ones too, as the engine or an animation event does.</summary>
    public static object Call(object target, string method, params object[] args)
    {
        for (System.Type t = target.GetType(); t != null; t = t.BaseType)
        {
            MethodInfo m = t.GetMethod(method, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly);
            if (m != null)
            {
                return m.Invoke(target, args);
            }
        }
        throw new System.ArgumentException(target.GetType().Name + " has no method " + method);
    }
}
