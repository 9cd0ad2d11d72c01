using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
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
                if (!f.IsLiteral && !f.IsInitOnly) f.SetValue(null, Initial(f));
        }
        UnityAnalytics.events.Clear();
        UnityAnalytics.sessionStarted = false;
        PlayerPrefs.Reload();
    }

    // What the field's initializer gives: .NET runs a type initializer once per process (invoking it
    // again does nothing), so the first values are kept, with fresh objects of the same types.
    static readonly Dictionary<FieldInfo, object> initial = new Dictionary<FieldInfo, object>();
    static object Initial(FieldInfo f)
    {
        object v;
        if (!initial.TryGetValue(f, out v)) { RuntimeHelpers.RunClassConstructor(f.DeclaringType.TypeHandle); initial[f] = v = f.GetValue(null); }
        return v == null || v is string || v.GetType().IsValueType ? v : Activator.CreateInstance(v.GetType());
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
