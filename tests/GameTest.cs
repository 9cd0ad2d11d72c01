using System;
using System.IO;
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
    protected static unsafe void Restart()
    {
        Host.Reset();
        foreach (Type t in typeof(GUI_MainMenu).Assembly.GetTypes())
        {
            if (t.ContainsGenericParameters) continue;
            foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                if (!f.IsLiteral && !f.IsInitOnly) f.SetValue(null, f.FieldType.IsValueType ? Activator.CreateInstance(f.FieldType) : null);
            // Invoking a type initializer through reflection does not run it again; its code does.
            if (t.TypeInitializer != null) ((delegate*<void>)t.TypeInitializer.MethodHandle.GetFunctionPointer())();
        }
        UnityAnalytics.events.Clear();
        UnityAnalytics.sessionStarted = false;
        PlayerPrefs.Reload();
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
