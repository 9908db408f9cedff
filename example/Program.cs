/*
 * Runs the scene as a console program: a background thread queues lines from standard input, and
 * the main loop steps the engine about 30 times a second, taking at most one queued line per
 * frame. The loop itself handles quit, end of input and wait N. Every other line goes to Do, whose
 * input changes are seen by the frame that follows it; Do can also print the live hierarchy, or
 * type into or call a method on an object found by name.
 */
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Threading;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>The start: does the engine's part. It loads the scene, runs about 30 frames a second and
/// hands on each typed line as a user's action.</summary>
public static class Program
{
    public static void Main()
    {
        Scene.Load();
        // Reading on its own thread keeps ReadLine from stalling frames, and CompleteAdding lets
        // the loop tell input that has ended and been drained from a queue that is only empty for
        // now.
        var lines = new BlockingCollection<string>();
        new Thread(() =>
        {
            string line;
            while ((line = Console.ReadLine()) != null)
                lines.Add(line);
            lines.CompleteAdding();
        }) { IsBackground = true }.Start();

        var clock = Stopwatch.StartNew();
        double last = 0, waitUntil = 0;
        while (true)
        {
            // During a wait no line is taken and end of input is not acted on, but frames keep
            // running.
            bool waiting = clock.Elapsed.TotalSeconds < waitUntil;
            if (!waiting && lines.TryTake(out string line))
            {
                string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                if (words.Length > 0 && words[0] == "quit")
                    break;
                if (words.Length == 2 && words[0] == "wait")
                    waitUntil = clock.Elapsed.TotalSeconds + double.Parse(words[1], CultureInfo.InvariantCulture);
                else
                    Do(line);
            }
            else if (!waiting && lines.IsCompleted)
                break;
            double now = clock.Elapsed.TotalSeconds;
            Engine.Frame((float)(now - last));
            last = now;
            // Sleeps until 1/30 s after the frame began: a frame started at 1.000 s and finished
            // at 1.010 s gives (1.0333 - 1.010) * 1000 = 23 ms, and an overrun gives 0.
            Thread.Sleep(Math.Max(0, (int)((last + 1 / 30.0 - clock.Elapsed.TotalSeconds) * 1000)));
        }
    }

    /// <summary>One user's action; a line that fails prints why.</summary>
    public static void Do(string line)
    {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        try
        {
            switch (words.Length == 0 ? "" : words[0])
            {
                case "":
                    break;
                case "mouse":
                    Input.mousePosition = new Vector3(Number(words[1]), Number(words[2]), 0);
                    break;
                case "down":
                    // Held lasts until an up line; pressed is cleared by the engine at the end of
                    // the next frame.
                    Input.held.Add(int.Parse(words[1]));
                    Input.pressed.Add(int.Parse(words[1]));
                    break;
                case "up":
                    Input.held.Remove(int.Parse(words[1]));
                    break;
                case "scroll":
                    Input.scroll = Number(words[1]);
                    break;
                case "key":
                    Input.keysDown.Add(Enum.Parse<KeyCode>(words[1]));
                    break;
                case "screen":
                    foreach (GameObject root in Engine.Objects.Where(o => o.transform.parent == null))
                        Show(root.transform, "");
                    break;
                default:
                    // NAME = TEXT types everything after the first '=', trimmed; NAME METHOD ARGS
                    // calls a method, with a literal "" word standing for an empty string.
                    GameObject obj = Find(words[0]);
                    if (words.Length > 1 && words[1] == "=")
                        Type(obj, line.Substring(line.IndexOf('=') + 1).Trim());
                    else
                        Call(obj, words[1], words.Skip(2).Select(w => w == "\"\"" ? "" : w).ToArray());
                    break;
            }
        }
        catch (Exception e)
        {
            // Unwraps reflection's TargetInvocationException so the script's own error is printed;
            // a missing word shows up here as IndexOutOfRangeException.
            e = (e as TargetInvocationException)?.InnerException ?? e;
            Console.WriteLine($"{line}: {e.GetType().Name}: {e.Message}");
        }
    }

    private static float Number(string word) => float.Parse(word, CultureInfo.InvariantCulture);

    /// <summary>NAME, or NAME#N for the N-th live object of that name.</summary>
    public static GameObject Find(string name)
    {
        // The index is 1-based in Engine.Objects order, so key#2 is the second live object named
        // key; zero or an index past the end gives null and so the exception.
        string[] parts = name.Split('#');
        return Engine.Objects.Where(o => o.name == parts[0]).ElementAtOrDefault(parts.Length > 1 ? int.Parse(parts[1]) - 1 : 0)
            ?? throw new ArgumentException("no object " + name);
    }

    private static void Type(GameObject obj, string value)
    {
        // Tried in this order; with none of the three components the last line throws
        // NullReferenceException, which Do reports.
        if (obj.GetComponent<TMP_InputField>() is TMP_InputField field)
            field.text = value;
        else if (obj.GetComponent<Slider>() is Slider slider)
            slider.value = Number(value);
        else
            obj.GetComponent<TMP_Dropdown>().value = int.Parse(value);
    }

    private static void Call(GameObject obj, string name, string[] args)
    {
        foreach (Component c in obj.Components)
        {
            // Calls the first public method whose name and argument count both match, searching
            // the components in their order on the object.
            MethodInfo method = c.GetType().GetMethods().FirstOrDefault(m => m.Name == name && m.GetParameters().Length == args.Length);
            if (method != null)
            {
                // Convert.ChangeType with the invariant culture, so only base types such as int,
                // float, bool and string work, and 1.5 always parses with a dot.
                method.Invoke(c, method.GetParameters().Select((p, i) => Convert.ChangeType(args[i], p.ParameterType, CultureInfo.InvariantCulture)).ToArray());
                return;
            }
        }
        throw new ArgumentException($"{obj.name} has no method {name} with {args.Length} arguments");
    }

    private static void Show(Transform t, string indent)
    {
        if (!t.gameObject.activeSelf)
            return;
        // Only components whose class overrides ToString are listed; an inactive object is skipped
        // together with its whole subtree.
        string shows = string.Join("  ", t.gameObject.Components.Where(c => c.GetType().GetMethod("ToString").DeclaringType != typeof(object)));
        Console.WriteLine($"{indent}{t.gameObject.name}  {shows}");
        foreach (Transform child in t.Children)
            Show(child, indent + "  ");
    }
}
