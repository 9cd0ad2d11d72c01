using System;
using System.IO;
using System.Reflection;
using System.Reflection.Emit;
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
            foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                if (!f.IsLiteral && !f.IsInitOnly) f.SetValue(null, f.FieldType.IsValueType ? Activator.CreateInstance(f.FieldType) : null);
            if (t.TypeInitializer != null) RunInitializer(t.TypeInitializer);
        }
        UnityAnalytics.events.Clear();
        UnityAnalytics.sessionStarted = false;
        PlayerPrefs.Reload();
    }

    // Reflection runs a type initializer once per process; a call emitted in IL runs it again.
    static void RunInitializer(ConstructorInfo cctor)
    {
        var method = new DynamicMethod("init", null, Type.EmptyTypes, cctor.DeclaringType, true);
        ILGenerator il = method.GetILGenerator();
        il.Emit(OpCodes.Call, cctor);
        il.Emit(OpCodes.Ret);
        method.Invoke(null, null);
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
