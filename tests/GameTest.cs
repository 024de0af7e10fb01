using System;
using System.Linq;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Base of the tests: a fresh engine and fresh game singletons for each test, and the scene objects
/// a script looks up, built in code as the engine builds them when it loads a scene.
/// </summary>
public abstract class GameTest
{
    protected GameTest()
    {
        EngineHost.Reset();
        foreach (Type t in typeof(GameData).Assembly.GetTypes())
            foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                if (!f.IsLiteral && !f.IsInitOnly && (f.FieldType == t || typeof(UnityEngine.Object).IsAssignableFrom(f.FieldType)))
                    f.SetValue(null, null);
        AdAdapter.TestReset();
        IapAdapter.TestReset();
        AnalyAdapter.TestReset();
    }

    protected static GameObject Node(Transform parent, string path) { return Program.Node(parent, path); }

    protected static T Add<T>(Transform parent, string path) where T : Component, new()
    {
        return Node(parent, path).AddComponent<T>();
    }

    /// <summary>Presses at from, moves to to over a few frames and lets go, as a finger does.</summary>
    protected static void Drag(Vector3 from, Vector3 to)
    {
        EngineHost.SetPointer(from, true);
        EngineHost.Step();
        for (int i = 1; i <= 4; i++)
        {
            EngineHost.SetPointer(from + (to - from) * (i / 4f), true);
            EngineHost.Step();
        }
        EngineHost.SetPointer(to, false);
        EngineHost.Step();
    }

    protected static bool Logged(string line) { return EngineHost.Logs.Contains(line); }
}
