// The start of the game and of the Poultry demo: plays the Unity player's part. It registers the scenes and the
// assets, loads a scene, and turns each typed command into the player's clicks or a scene's wiring, running frames as it goes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

public static class Player
{
    /// <summary>
    /// Seconds in each frame the start runs, so one second of wait is 1 / 0.02 = 50 frames.
    /// </summary>
    public const float Frame = 0.02f;

    /// <summary>
    /// Builds the scene named by the first argument (scene 0 if there is none), then runs each
    /// typed line as a command until input ends or the game has quit.
    /// </summary>
    static void Main(string[] args)
    {
        Start(args.Length > 0 ? int.Parse(args[0]) : 0);
        string line;
        while (!Application.quitCalled && (line = Console.ReadLine()) != null)
        {
            Do(line);
        }
    }

    /// <summary>
    /// The engine must be reset before the scenes and assets are registered. LoadScene only asks
    /// for the scene, and the Step that follows builds it and runs its first frame.
    /// </summary>
    public static void Start(int scene)
    {
        Engine.Reset();
        Scenes.Register();
        SceneManager.LoadScene(scene);
        Engine.Step(Frame);
    }

    /// <summary>
    /// The first word is the command and the second names an object. Every line, even an unknown
    /// command, ends with one more frame.
    /// </summary>
    public static void Do(string line)
    {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
        {
            return;
        }
        // With no second word, or no object of that name, target stays null and every guard that
        // needs it fails.
        GameObject target = words.Length > 1 ? Engine.Find(words[1]) : null;
        switch (words[0])
        {
            // The hit is read before the press and release, so the OnClick walk starts from what
            // was under the pointer even if the click handlers change the scene.
            case "click" when target != null:
                Pointer.MovePointer(target.transform.position);
                GameObject hit = HitObject();
                Pointer.PressPointer();
                Pointer.ReleasePointer();
                // Sends OnClick to the hit object and then to each parent in turn, and stops at
                // the first one whose SendMessage reports a handler.
                for (Transform t = hit?.transform; t != null && !t.gameObject.SendMessage("OnClick"); t = t.parent)
                {
                }
                break;
            // The second MovePointer, made while pressed, begins the drag and performs it before
            // the release drops it.
            case "drag" when target != null && words.Length > 2 && Engine.Find(words[2]) != null:
                Pointer.MovePointer(target.transform.position);
                Pointer.PressPointer();
                Pointer.MovePointer(Engine.Find(words[2]).transform.position);
                Pointer.ReleasePointer();
                break;
            case "hover" when words.Length == 1:
                // A point far outside every panel leaves nothing under the pointer, so whatever
                // was hovered gets its exit.
                Pointer.MovePointer(new Vector2(-100000, -100000));
                break;
            case "hover" when target != null:
                Pointer.MovePointer(target.transform.position);
                break;
            case "send" when target != null && words.Length > 2:
                // The optional fourth word becomes an int, a float or a string through Argument.
                if (!target.SendMessage(words[2], words.Length > 3 ? Argument(words[3]) : null))
                {
                    Console.WriteLine("no method " + words[2] + " on " + words[1]);
                }
                break;
            case "axis" when words.Length > 2:
                Input.SetAxis(words[1], float.Parse(words[2], CultureInfo.InvariantCulture));
                break;
            case "wait" when words.Length > 1:
                // Runs round(seconds / Frame) - 1 frames because the Step at the end of Do adds
                // the last one, so "wait 1" gives 49 + 1 = 50. It stops early if the game quits.
                for (int i = (int)Math.Round(float.Parse(words[1], CultureInfo.InvariantCulture) / Frame); i > 1 && !Application.quitCalled; i--)
                {
                    Engine.Step(Frame);
                }
                break;
            case "show" when target != null:
                Show(target);
                break;
            case "load" when words.Length > 1:
                // Takes effect in the Step at the end of Do.
                SceneManager.LoadScene(int.Parse(words[1]));
                break;
            // Object commands whose guards failed end here, reporting the words after the command.
            case "click" or "drag" or "hover" or "send" or "show":
                Console.WriteLine("no object " + line.Substring(words[0].Length).Trim());
                break;
            default:
                Console.WriteLine("unknown command: " + line);
                break;
        }
        Engine.Step(Frame);
    }

    /// <summary>
    /// Engine.Reset replaces this with a fresh event system on each start.
    /// </summary>
    static EventSystem Pointer => EventSystem.current;

    static GameObject HitObject()
    {
        var results = new List<RaycastResult>();
        Pointer.RaycastAll(new PointerEventData(Pointer) { position = Input.mousePosition }, results);
        // With no hit, FirstOrDefault gives a default RaycastResult, whose gameObject is null.
        return results.FirstOrDefault().gameObject;
    }

    /// <summary>
    /// Tries int first, so "3" stays an int while "0.5" becomes a float read with a dot. Any other
    /// word is passed as a string.
    /// </summary>
    static object Argument(string word)
    {
        if (int.TryParse(word, out int number))
        {
            return number;
        }
        return float.TryParse(word, NumberStyles.Float, CultureInfo.InvariantCulture, out float value) ? value : word;
    }

    /// <summary>
    /// Prints each component's own public and private fields, down to but not including the
    /// engine's base classes.
    /// </summary>
    static void Show(GameObject go)
    {
        Console.WriteLine(go.name + (go.activeInHierarchy ? " active" : " inactive") + " at " + go.transform.position);
        foreach (Component component in go.GetComponents<Component>())
        {
            var fields = new List<string>();
            for (Type type = component.GetType(); type != typeof(MonoBehaviour) && type != typeof(Behaviour) && type != typeof(Component); type = type.BaseType)
            {
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // An auto-property's field, named like <Name>k__BackingField, is printed as
                    // Name.
                    fields.Add(field.Name.Replace("k__BackingField", "").Trim('<', '>') + "=" + Text(field.GetValue(component)));
                }
            }
            Console.WriteLine("  " + component.GetType().Name + ": " + string.Join(", ", fields));
        }
    }

    static string Text(object value)
    {
        // string is tested before IEnumerable because a string is also a sequence of chars and
        // would otherwise print as a list.
        switch (value)
        {
            case null:
                return "null";
            case UnityEngine.Object o:
                // A destroyed Unity object tests false and prints as null.
                return o ? o.name : "null";
            case string s:
                return "\"" + s + "\"";
            case IEnumerable list:
                return "[" + string.Join(", ", list.Cast<object>().Select(Text)) + "]";
            default:
                return Convert.ToString(value, CultureInfo.InvariantCulture);
        }
    }
}
