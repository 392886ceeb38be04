using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

// The engine's world is one for the whole run, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts each test afresh, as a new run of the game would: the engine reset and every static field
/// of the game's scripts back to its value at start.
/// </summary>
public static class Fresh
{
    static readonly List<(FieldInfo field, object value)> initial = typeof(GameManager).Assembly.GetTypes()
        .Where(t => !t.IsGenericTypeDefinition)
        .SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
        .Where(f => !f.IsLiteral && !f.IsInitOnly)
        .Select(f => (f, Copy(f.GetValue(null))))
        .ToList();

    static object Copy(object value) => value is Array a ? a.Clone() : value;

    public static void Start()
    {
        Host.Reset();
        foreach (var (field, value) in initial)
        {
            field.SetValue(null, Copy(value));
        }
    }

    /// <summary>Reads a private field of a script, as a check of what the player would see behind a text.</summary>
    public static T Field<T>(object target, string name) =>
        (T)target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public).GetValue(target);
}
