using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Cloud.Analytics;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts the program afresh: an empty engine, the game's static state back to its
/// initial values, and preferences in a file of its own.
/// </summary>
public abstract class GameTest : IDisposable
{
    readonly string folder = Path.Combine(Path.GetTempPath(), "td-tests-" + Guid.NewGuid().ToString("N"));

    protected GameTest()
    {
        Directory.CreateDirectory(folder);
        Environment.SetEnvironmentVariable("UNITY_PLAYERPREFS", Path.Combine(folder, "prefs.json"));
        Debug.Quiet = true;
        Restart();
    }

    /// <summary>What a new start of the program gives: saved preferences are read again from their file.</summary>
    protected static void Restart()
    {
        Host.Reset();
        foreach (Type t in typeof(GUI_MainMenu).Assembly.GetTypes())
        {
            if (t.ContainsGenericParameters) continue;
            FieldInfo[] fields = t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
            foreach (FieldInfo f in fields)
                if (!f.IsLiteral && !f.IsInitOnly) f.SetValue(null, f.FieldType.IsValueType ? Activator.CreateInstance(f.FieldType) : null);
            if (t.TypeInitializer != null && !fields.Any(f => f.IsInitOnly)) RunAgain(t.TypeInitializer);
        }
        UnityAnalytics.events.Clear();
        UnityAnalytics.sessionStarted = false;
        PlayerPrefs.Reload();
    }

    // ConstructorInfo.Invoke runs a type initializer only the first time; a direct call runs it
    // again (not for types with readonly statics, whose values compiled code may have kept).
    static void RunAgain(ConstructorInfo cctor)
    {
        var m = new System.Reflection.Emit.DynamicMethod("cctor", null, Type.EmptyTypes, cctor.DeclaringType.Module, true);
        var il = m.GetILGenerator();
        il.Emit(System.Reflection.Emit.OpCodes.Call, cctor);
        il.Emit(System.Reflection.Emit.OpCodes.Ret);
        m.Invoke(null, null);
    }

    protected static void RunUntil(Func<bool> condition, float maxSeconds = 20)
    {
        for (float t = 0; t < maxSeconds && !condition(); t += Host.FrameTime) Host.Step(Host.FrameTime);
        Assert.True(condition(), "condition not reached in " + maxSeconds + " s");
    }

    public void Dispose()
    {
        Host.Reset();
        Directory.Delete(folder, true);
    }
}
