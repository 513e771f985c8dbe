/*
 * Turns one console line into an action on the current scene and returns the text to print. Run
 * splits the line into a verb, an object name and the rest, and finds buttons and input fields by
 * name through GameObject.Find. Show writes a header, then has Describe walk each root from
 * Engine.Roots depth first, one indented line per active object. Every accepted command except
 * wait then advances the engine by exactly one frame, so listeners, Update and coroutines react
 * before the next line is read.
 */
using System;
using System.Globalization;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The command loop's commands: show, click NAME, type NAME TEXT, key return, wait SECONDS. Each
/// that is taken runs one frame after it (wait runs its own); one that is not says so and changes
/// nothing.
/// </summary>
public static class Commands
{
    /// <summary>Runs one command line and returns what it prints.</summary>
    public static string Run(string line)
    {
        // The split stops at three parts so the text of "type NAME TEXT" keeps its inner spaces:
        // "type Name Ali Veli" gives ["type", "Name", "Ali Veli"]. A blank line gives no words, so
        // command is empty and falls to the default case.
        string[] words = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
        string command = words.Length > 0 ? words[0] : string.Empty;
        string name = words.Length > 1 ? words[1] : string.Empty;
        string output = string.Empty;
        switch (command)
        {
            case "show":
                output = Show();
                break;
            case "click":
                Button button = GameObject.Find(name)?.GetComponent<Button>();
                // Find only sees objects active in the hierarchy, so a button inside an inactive
                // panel is reported as missing rather than as off.
                if (button == null) return "No active button named " + name + ".\n";
                if (!button.interactable) return name + " is not interactable.\n";
                // A throwing listener is logged and the command still counts as taken, so the
                // frame below still runs.
                try { button.onClick.Invoke(); }
                catch (Exception e) { Debug.LogException(e); }
                break;
            case "type":
                InputField field = GameObject.Find(name)?.GetComponent<InputField>();
                if (field == null) return "No active input field named " + name + ".\n";
                field.text = words.Length > 2 ? words[2] : string.Empty;
                break;
            // Only "key return" is accepted; any other key name falls through to "Unknown
            // command".
            case "key" when name == "return":
                Engine.Press(KeyCode.Return);
                break;
            // An unparsable or negative time falls to the default case. Engine.Run already runs at
            // least one frame, so this returns before the extra Engine.Frame below, and "wait 0"
            // runs just one frame.
            case "wait" when float.TryParse(name, NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds) && seconds >= 0:
                Engine.Run(seconds);
                return output;
            default:
                return "Unknown command: " + line.Trim() + "\n";
        }
        Engine.Frame();
        return output;
    }

    /// <summary>The active scene and time, then each active object with what it shows.</summary>
    static string Show()
    {
        StringBuilder text = new StringBuilder();
        text.AppendLine(string.Format(CultureInfo.InvariantCulture, "== {0} at {1:0.00} s", SceneManager.GetActiveScene().name, Time.time));
        foreach (GameObject root in Engine.Roots) Describe(root, 1, text);
        return text.ToString();
    }

    static void Describe(GameObject go, int depth, StringBuilder text)
    {
        // An inactive object is skipped together with its whole subtree, matching what Find can
        // reach.
        if (!go.activeSelf) return;
        text.Append(new string(' ', 2 * depth)).Append(go.name);
        RectTransform rect = go.GetComponent<RectTransform>();
        // The position is printed only when it is not (0, 0), with at most one decimal: (0, 300)
        // prints "  at (0, 300)".
        if (rect.anchoredPosition.x != 0 || rect.anchoredPosition.y != 0)
            text.Append(string.Format(CultureInfo.InvariantCulture, "  at ({0:0.#}, {1:0.#})", rect.anchoredPosition.x, rect.anchoredPosition.y));
        if (rect.localScale.x < 0) text.Append("  mirrored");
        Text label = go.GetComponent<Text>();
        // A label is marked red only when its red channel is exactly 1 and its green channel
        // exactly 0.
        if (label != null) text.Append("  \"").Append(label.text).Append('"').Append(label.color.r == 1 && label.color.g == 0 ? "  red" : string.Empty);
        Image image = go.GetComponent<Image>();
        // A disabled image prints "off" and its sprite name is not shown.
        if (image != null && !image.enabled) text.Append("  off");
        else if (image?.sprite != null) text.Append("  <").Append(image.sprite.name).Append('>');
        Button button = go.GetComponent<Button>();
        if (button != null) text.Append(button.interactable ? "  [button]" : "  [button off]");
        InputField field = go.GetComponent<InputField>();
        if (field != null) text.Append("  [input: ").Append(field.text).Append(']');
        Animator animator = go.GetComponent<Animator>();
        // With no Animator an empty dictionary is used, so nothing is printed; only flags that are
        // true are listed.
        foreach (var flag in animator?.flags ?? new System.Collections.Generic.Dictionary<string, bool>())
            if (flag.Value) text.Append("  {").Append(flag.Key).Append('}');
        AudioSource audio = go.GetComponent<AudioSource>();
        if (audio != null && audio.isPlaying)
            text.Append("  (playing ").Append(audio.clip.name).Append(audio.volume < 1 ? string.Format(CultureInfo.InvariantCulture, " at {0:0.##}", audio.volume) : string.Empty).Append(')');
        text.AppendLine();
        // Children are printed in index order, each level indented two more spaces.
        for (int i = 0; i < go.transform.childCount; i++) Describe(go.transform.GetChild(i).gameObject, depth + 1, text);
    }
}
