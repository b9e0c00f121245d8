/*
 * Reads one typed command at a time and drives the running scene the way a player would: clicking
 * buttons, moving sliders, typing into fields, pressing keys and mouse buttons, or letting time
 * pass. Run strips comments and handles show and quit itself. For any other command it snapshots
 * the screen, hands the command to Do, and prints either the error or the lines that changed. Find
 * and Screen walk the same depth-first list from ActiveObjects, so commands name objects by the
 * paths that show prints. Each command Do carries out, except wait, ends by running one frame, and
 * errors return before that frame.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace PoolPartyPanic.Host
{
    /// <summary>
    /// Runs the typed commands (see the README): the player's screen, mouse and keyboard.
    /// </summary>
    public class CommandRunner
    {
        /// <summary>
        /// Only the quit command sets this. Quit also turns true when the game itself asks to quit,
        /// which stops Program's read loop.
        /// </summary>
        private bool _quit;

        public bool Quit
        {
            get { return _quit || Application.QuitRequested; }
        }

        public void Run(string line)
        {
            // A '#' anywhere starts a comment, so text given to type can never contain one.
            int comment = line.IndexOf('#');
            if (comment >= 0)
            {
                line = line.Substring(0, comment);
            }
            // Splits on whitespace into at most two parts: the command word and the rest,
            // untouched. For "type Menu/Name  Ann Lee", words[0] is "type" and rest is "Menu/Name
            // Ann Lee", which keeps the inner spaces for type.
            string[] words = line.Trim().Split((char[])null, 2, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
            {
                return;
            }
            string rest = words.Length > 1 ? words[1].Trim() : "";
            // show and quit run no frame and print no diff, so they can be used at any point
            // without advancing the game.
            if (words[0] == "show")
            {
                foreach (string shown in Screen())
                {
                    Console.WriteLine(shown);
                }
                return;
            }
            if (words[0] == "quit")
            {
                _quit = true;
                return;
            }

            // The screen is captured before Do, so the printout lists only what this one command
            // changed.
            List<string> before = Screen();
            string error = Do(words[0], rest);
            if (error != null)
            {
                Console.WriteLine("error: " + error);
            }
            else if (Application.QuitRequested)
            {
                Console.WriteLine("the game quit");
            }
            else
            {
                PrintChanges(before, Screen());
            }
        }

        /// <summary>Carries out one command; returns an error text, or null when it was done.</summary>
        private static string Do(string command, string rest)
        {
            // These are whitespace-split arguments for the commands that take fixed counts. click
            // uses rest whole, so a name with spaces still matches.
            string[] args = rest.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            switch (command)
            {
                case "click":
                {
                    // The whole rest is the name. It may be a full path or a bare object name, and
                    // the first match in ActiveObjects order wins.
                    Button button = Find<Button>(rest);
                    if (button == null)
                    {
                        return "no active Button '" + rest + "'";
                    }
                    // A button that is found but not interactable is reported as an error instead
                    // of clicked, so its onClick listeners do not run.
                    if (!button.interactable)
                    {
                        return "Button '" + rest + "' is off";
                    }
                    button.onClick.Invoke();
                    break;
                }
                case "slide":
                {
                    float value;
                    // This needs exactly two arguments, so a slider whose name has spaces cannot
                    // be set. The number is parsed with the invariant culture, so "0.5" works on
                    // any locale.
                    if (args.Length != 2 || !float.TryParse(args[1], NumberStyles.Float, CultureInfo.InvariantCulture, out value))
                    {
                        return "usage: slide <name> <value>";
                    }
                    Slider slider = Find<Slider>(args[0]);
                    if (slider == null)
                    {
                        return "no active Slider '" + args[0] + "'";
                    }
                    slider.value = value;
                    break;
                }
                case "type":
                {
                    // Only the first word is the field name. Everything after it, inner spaces
                    // included, becomes the text, and a missing text clears the field.
                    string[] nameAndText = rest.Split((char[])null, 2, StringSplitOptions.RemoveEmptyEntries);
                    if (nameAndText.Length == 0)
                    {
                        return "usage: type <name> <text>";
                    }
                    InputField field = Find<InputField>(nameAndText[0]);
                    if (field == null)
                    {
                        return "no active InputField '" + nameAndText[0] + "'";
                    }
                    field.text = nameAndText.Length > 1 ? nameAndText[1] : "";
                    break;
                }
                case "key":
                case "press":
                {
                    KeyCode key;
                    bool press = command == "press";
                    // press takes one argument and key takes two, the second being down or up. For
                    // example, "key Space down" holds Space until "key Space up".
                    if (args.Length != (press ? 1 : 2) || (!press && args[1] != "down" && args[1] != "up"))
                    {
                        return press ? "usage: press <KeyCode>" : "usage: key <KeyCode> down|up";
                    }
                    // The KeyCode name is matched ignoring case, so "space" and "Space" both work.
                    if (!Enum.TryParse(args[0], true, out key))
                    {
                        return "no KeyCode '" + args[0] + "'";
                    }
                    Input.SetKey(key, press || args[1] == "down");
                    // press holds the key for exactly one frame, then releases it. The RunFrame
                    // after the switch then runs a second frame with the key up.
                    if (press)
                    {
                        PlayerLoop.RunFrame();
                        Input.SetKey(key, false);
                    }
                    break;
                }
                case "mouse":
                {
                    float x, y;
                    if (args.Length != 2 || !float.TryParse(args[0], NumberStyles.Float, CultureInfo.InvariantCulture, out x)
                        || !float.TryParse(args[1], NumberStyles.Float, CultureInfo.InvariantCulture, out y))
                    {
                        return "usage: mouse <x> <y>";
                    }
                    Input.SetMousePosition(new Vector3(x, y, 0f));
                    break;
                }
                case "mousebutton":
                {
                    // Only buttons 0 and 1 are accepted. Down and up are separate commands, so a
                    // drag is written as down, then mouse moves, then up.
                    if (args.Length != 2 || (args[0] != "0" && args[0] != "1") || (args[1] != "down" && args[1] != "up"))
                    {
                        return "usage: mousebutton <0|1> down|up";
                    }
                    Input.SetMouseButton(args[0] == "0" ? 0 : 1, args[1] == "down");
                    break;
                }
                case "wait":
                {
                    float seconds;
                    if (args.Length != 1 || !float.TryParse(args[0], NumberStyles.Float, CultureInfo.InvariantCulture, out seconds))
                    {
                        return "usage: wait <seconds>";
                    }
                    // wait returns here, so it skips the extra frame the other commands run after
                    // the switch. Its time passes inside PlayerLoop.Run.
                    PlayerLoop.Run(seconds);
                    return null;
                }
                default:
                    return "unknown command '" + command + "' (show, click, slide, type, key, press, mouse, mousebutton, wait, quit)";
            }
            // This lets the scene react to the change for one frame before Run captures the screen
            // again.
            PlayerLoop.RunFrame();
            return null;
        }

        /// <summary>The first active T (enabled) whose GameObject has that name or path.</summary>
        private static T Find<T>(string name) where T : Behaviour
        {
            foreach (KeyValuePair<string, GameObject> shown in ActiveObjects())
            {
                // Both the full path and the bare object name match, so a bare name finds the
                // first such object in depth-first order even when another object shares that
                // name. A disabled component is skipped and the search goes on.
                T component = shown.Value.GetComponent<T>();
                if (component != null && component.enabled && (shown.Key == name || shown.Value.name == name))
                {
                    return component;
                }
            }
            return null;
        }

        /// <summary>Every active object by its path, root objects first and then their children in order.</summary>
        private static List<KeyValuePair<string, GameObject>> ActiveObjects()
        {
            List<KeyValuePair<string, GameObject>> found = new List<KeyValuePair<string, GameObject>>();
            // Only transforms without a parent start a walk. Children are reached through their
            // roots, so no object is listed twice.
            foreach (Transform root in Object.FindObjectsOfType<Transform>())
            {
                if (root.parent == null)
                {
                    AddWithChildren(root, root.name, found);
                }
            }
            return found;
        }

        private static void AddWithChildren(Transform transform, string path, List<KeyValuePair<string, GameObject>> found)
        {
            // Nothing under a disabled Canvas is drawn or clicked.
            Canvas canvas = transform.GetComponent<Canvas>();
            if (canvas != null && !canvas.enabled)
            {
                return;
            }
            // The object is listed before its children, which gives depth-first order: each root
            // is followed by its whole subtree before the next root.
            found.Add(new KeyValuePair<string, GameObject>(path, transform.gameObject));
            for (int i = 0; i < transform.childCount; i++)
            {
                Transform child = transform.GetChild(i);
                // An inactive child is skipped together with its whole subtree. Paths join names
                // with '/', as in "Canvas/Panel/Play".
                if (child.gameObject.activeSelf)
                {
                    AddWithChildren(child, path + "/" + child.name, found);
                }
            }
        }

        /// <summary>What `show` prints: the active UI elements and the 3D root objects with their positions.</summary>
        private static List<string> Screen()
        {
            List<string> lines = new List<string>();
            foreach (KeyValuePair<string, GameObject> shown in ActiveObjects())
            {
                string path = shown.Key;
                GameObject go = shown.Value;
                // Only root objects with a Renderer or Collider somewhere below them get a
                // position line, and that line uses world position.
                if (go.transform.parent == null && (go.GetComponentInChildren<Renderer>() != null || go.GetComponentInChildren<Collider>() != null))
                {
                    Vector3 p = go.transform.position;
                    lines.Add(path + " (" + Number(p.x) + ", " + Number(p.y) + ", " + Number(p.z) + ")");
                }
                Text text = go.GetComponent<Text>();
                if (text != null && text.enabled)
                {
                    lines.Add(path + ": Text \"" + Quoted(text.text) + "\"");
                }
                Image image = go.GetComponent<Image>();
                if (image != null && image.enabled)
                {
                    // An image line shows its local position only when x or y is nonzero, and its
                    // fill only below 1. An image at (0, 0) with fill 1 shows just its sprite
                    // name.
                    Vector3 at = go.transform.localPosition;
                    lines.Add(path + ": Image " + (image.sprite != null ? image.sprite.name : "none")
                        + (at.x != 0f || at.y != 0f ? " at (" + Number(at.x) + ", " + Number(at.y) + ")" : "")
                        + (image.fillAmount < 1f ? " fill " + Number(image.fillAmount) : ""));
                }
                Button button = go.GetComponent<Button>();
                if (button != null && button.enabled)
                {
                    lines.Add(path + ": Button [" + (button.interactable ? "on" : "off") + "]");
                }
                Slider slider = go.GetComponent<Slider>();
                if (slider != null && slider.enabled)
                {
                    lines.Add(path + ": Slider " + Number(slider.value) + " (" + Number(slider.minValue) + ".." + Number(slider.maxValue) + ")");
                }
                InputField field = go.GetComponent<InputField>();
                if (field != null && field.enabled)
                {
                    lines.Add(path + ": InputField \"" + Quoted(field.text) + "\"");
                }
            }
            return lines;
        }

        private static void PrintChanges(List<string> before, List<string> after)
        {
            // Only whether a line is present is compared, so a line that just changes how many
            // times it appears is not reported. Removals print before additions, each in screen
            // order.
            HashSet<string> was = new HashSet<string>(before);
            HashSet<string> now = new HashSet<string>(after);
            bool changed = false;
            foreach (string line in before)
            {
                if (!now.Contains(line))
                {
                    Console.WriteLine("- " + line);
                    changed = true;
                }
            }
            foreach (string line in after)
            {
                if (!was.Contains(line))
                {
                    Console.WriteLine("+ " + line);
                    changed = true;
                }
            }
            if (!changed)
            {
                Console.WriteLine("no change");
            }
        }

        private static string Number(float value)
        {
            // This gives up to two decimals with trailing zeros dropped, in the invariant culture:
            // 2f prints "2", 1.5f prints "1.5" and 0.333f prints "0.33".
            return value.ToString("0.##", CultureInfo.InvariantCulture);
        }

        private static string Quoted(string text)
        {
            // Newlines become a literal \n, so each element stays on one printed line and the
            // line-by-line diff still works. Null becomes an empty string.
            return (text ?? "").Replace("\n", "\\n");
        }
    }
}
