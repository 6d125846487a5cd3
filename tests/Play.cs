/*
 * Runs scenes and commands through Player while capturing what is written to Console.Out, so tests
 * can assert on the log. Console.SetOut is process-wide, so the assembly runs tests one at a time.
 */
using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts a scene of the example and drives it with the player's commands, keeping what the game logs.</summary>
static class Play
{
    public static string Start(int scene, params string[] commands)
    {
        return Capture(() => Player.Start(scene)) + Do(commands);
    }

    public static string Do(params string[] commands)
    {
        return Capture(() => Array.ForEach(commands, Player.Do));
    }

    static string Capture(Action action)
    {
        TextWriter console = Console.Out;
        var output = new StringWriter();
        Console.SetOut(output);
        try
        {
            action();
        }
        finally
        {
            // Restored even when a command throws.
            Console.SetOut(console);
        }
        return output.ToString();
    }

    public static T Get<T>(string name)
    {
        return Engine.Find(name).GetComponent<T>();
    }

    public static object Field(object target, string name)
    {
        // Climbs the base types because GetField never returns a base class's private fields; a
        // name declared nowhere runs type to null and throws.
        for (Type type = target.GetType(); ; type = type.BaseType)
        {
            FieldInfo field = type.GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (field != null)
            {
                return field.GetValue(target);
            }
        }
    }
}
