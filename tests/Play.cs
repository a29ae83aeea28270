/*
 * Base class for the game tests: it restores static state before each test, captures console
 * output and offers helpers that run commands and seed progress.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class Play
{
    protected readonly StringWriter output = new StringWriter();

    protected Play()
    {
        Reset();
        Console.SetOut(output);
    }

    /// <summary>
    /// Captured once, before any test changes anything: every static field that is neither constant
    /// nor readonly, in the game and engine assemblies, skipping open generic and
    /// compiler-generated types.
    /// </summary>
    static readonly Dictionary<FieldInfo, object> initial = typeof(GameMenu).Assembly.GetTypes().Concat(typeof(GameObject).Assembly.GetTypes())
        .Where(t => !t.ContainsGenericParameters && !t.Name.StartsWith("<"))
        .SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
        .Where(f => !f.IsLiteral && !f.IsInitOnly)
        .ToDictionary(f => f, f => f.GetValue(null));

    protected static void Reset()
    {
        foreach (KeyValuePair<FieldInfo, object> field in initial)
        {
            // Collections other than arrays get a new empty instance of the same type, so items
            // added by one test do not carry over. Every other field gets its captured value back.
            field.Key.SetValue(null, field.Value is ICollection && !(field.Value is Array) ? Activator.CreateInstance(field.Value.GetType()) : field.Value);
        }
    }

    protected static string Do(params string[] commands)
    {
        string screen = "";
        // Commands run in order, and only the screen after the last one is returned.
        foreach (string command in commands) screen = Game.Command(command);
        return screen;
    }

    protected static string StartLevel(int level)
    {
        Game.Start(false);
        return Do("click GoToSelect", "click GoToLevelSelect", "click Level_" + level);
    }

    protected static bool Shown(string parent, string name)
    {
        return MainMenu.Search(Game.Find(parent).transform, name).gameObject.activeInHierarchy;
    }

    protected static void Stars(params int[] stars)
    {
        for (int level = 1; level <= stars.Length; level++)
        {
            // The level is made current first, because SetLeveStar takes only the star count. The
            // last seeded level is left as the current one.
            SaveManager.SetCurrentLevel(level);
            SaveManager.SetLeveStar(stars[level - 1]);
        }
    }
}
