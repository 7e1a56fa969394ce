// The host's part: a new scene with the control center, then one line at a time from standard input:
//   wait SECONDS | set FIELD VALUE | click NAME [ARG]
// and after each line what is on screen: shown and hidden objects, active labels, sprites and the timer bar,
// and the sounds, ads and AdBrix events of that line.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using UnityEngine;

public static class Program
{
    /// <summary>
    /// The activeSelf each object had at the last Print, so Print reports only changes; an object
    /// seen for the first time is recorded but not reported.
    /// </summary>
    private static readonly Dictionary<GameObject, bool> shown = new Dictionary<GameObject, bool>();

    public static void Main()
    {
        // AddComponent fills the manager's public fields with child objects and calls its Awake at
        // once; Start and Update run only when a wait line advances frames.
        GameManager_ControlCenter manager = new GameObject("GameManager").AddComponent<GameManager_ControlCenter>();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            // Empty entries are dropped, so repeated spaces are ignored and a blank line is
            // skipped with no echo or output.
            string[] word = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (word.Length == 0)
            {
                continue;
            }
            Console.WriteLine("> " + line);
            switch (word[0])
            {
                case "wait":
                    // The seconds parse with the invariant culture, so a dot is the decimal mark;
                    // Run splits them into 0.05 s frames, e.g. wait 1 runs 20 frames.
                    Host.Run(float.Parse(word[1], CultureInfo.InvariantCulture));
                    break;
                case "set":
                    Set(manager, word[1], word[2]);
                    break;
                case "click":
                    // A third word becomes the handler's one string argument; without it the
                    // handler is invoked with no arguments.
                    Click(manager, word[1], word.Length > 2 ? new object[] { word[2] } : null);
                    break;
                default:
                    Console.WriteLine("? wait SECONDS | set FIELD VALUE | click NAME [ARG]");
                    break;
            }
            Print();
        }
    }

    /// <summary>
    /// Follows a dotted path of public fields from the manager and sets the last one: for a.b 3 it
    /// reads field a, then converts 3 to the type of b; enums parse by name, other types with the
    /// invariant culture.
    /// </summary>
    private static void Set(object target, string path, string value)
    {
        string[] names = path.Split('.');
        for (int i = 0; i < names.Length - 1; i++)
        {
            target = target.GetType().GetField(names[i]).GetValue(target);
        }
        FieldInfo field = target.GetType().GetField(names[names.Length - 1]);
        field.SetValue(target, field.FieldType.IsEnum ? Enum.Parse(field.FieldType, value) : Convert.ChangeType(value, field.FieldType, CultureInfo.InvariantCulture));
    }

    // The manager's public handler of that name, or a shown button whose onClick the code wired.
    private static void Click(GameManager_ControlCenter manager, string name, object[] args)
    {
        // A public method of the manager wins over a button with the same name.
        MethodInfo handler = manager.GetType().GetMethod(name);
        if (handler != null)
        {
            handler.Invoke(manager, args);
            return;
        }
        foreach (GameObject go in Host.Objects)
        {
            // The first shown object with that name counts; GetComponent adds an empty, enabled
            // UIButton to an object that has none, so such a match runs nothing.
            if (go.name == name && go.activeInHierarchy && go.GetComponent<UIButton>().enabled)
            {
                EventDelegate.Execute(go.GetComponent<UIButton>().onClick);
                return;
            }
        }
        Console.WriteLine("no shown button " + name);
    }

    /// <summary>
    /// First flushes the calls recorded since the last line, then reports objects whose own active
    /// flag changed, then lists the widgets of every object shown in the hierarchy.
    /// </summary>
    private static void Print()
    {
        foreach (string call in Host.Calls)
        {
            Console.WriteLine("  " + call);
        }
        Host.Calls.Clear();
        List<string> on = new List<string>();
        List<string> off = new List<string>();
        foreach (GameObject go in Host.Objects)
        {
            bool was;
            // activeSelf is compared, so a child hidden only because its parent was hidden is not
            // reported.
            if (shown.TryGetValue(go, out was) && was != go.activeSelf)
            {
                (go.activeSelf ? on : off).Add(Name(go));
            }
            shown[go] = go.activeSelf;
        }
        if (on.Count > 0) { Console.WriteLine("  shown: " + string.Join(" ", on)); }
        if (off.Count > 0) { Console.WriteLine("  hidden: " + string.Join(" ", off)); }
        foreach (GameObject go in Host.Objects.ToArray())
        {
            if (!go.activeInHierarchy)
            {
                continue;
            }
            foreach (Component c in go.components)
            {
                // Labels print only when their text is not empty, sprites always (with the name
                // when set), and a slider's value with two decimals, e.g. 0.5 as 0.50.
                if (c is UILabel label && label.text.Length > 0) { Console.WriteLine("  label " + Name(go) + ": " + label.text); }
                if (c is UISprite sprite) { Console.WriteLine("  sprite " + Name(go) + (sprite.spriteName.Length > 0 ? ": " + sprite.spriteName : string.Empty)); }
                if (c is UISlider slider) { Console.WriteLine("  timer " + Name(go) + ": " + slider.value.ToString("0.00", CultureInfo.InvariantCulture)); }
            }
        }
    }

    private static string Name(GameObject go)
    {
        // Only the direct parent's name is prefixed, e.g. TextLabel under Closing prints as
        // Closing/TextLabel, however deep the object sits.
        return go.transform.parent == null ? go.name : go.transform.parent.gameObject.name + "/" + go.name;
    }
}
