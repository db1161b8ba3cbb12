using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using H.Framework.Windows;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// Does what the Unity player does: builds the boot scene, runs the player loop, and turns each
    /// typed line into one user action, then prints what a player would see.
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// An optional first argument names the scene to start with.
        /// </summary>
        public static void Main(string[] args)
        {
            Boot.Start(args.Length > 0 ? args[0] : null);
            EngineHost.Step();
            // With a scene named, one more frame runs before the first screen is printed.
            if (args.Length > 0) EngineHost.Step();
            PrintScreen();
            string line;
            // Stops on a quit request or at end of input.
            while (!EngineHost.QuitRequested && (line = Console.ReadLine()) != null)
            {
                line = line.Trim();
                // Blank lines and lines starting with "#" are skipped without being echoed.
                if (line.Length == 0 || line.StartsWith("#")) continue;
                Console.WriteLine("> " + line);
                Perform(line);
                PrintScreen();
            }
            // If input ran out without a quit, quits here and steps once so the quit is processed.
            if (!EngineHost.QuitRequested) { Application.Quit(); EngineHost.Step(); }
        }

        public static void Perform(string line)
        {
            // Splits into the verb and the rest, so names may hold spaces.
            string[] parts = line.Split(' ', 2);
            string verb = parts[0].ToLowerInvariant(), rest = parts.Length > 1 ? parts[1].Trim() : "";
            switch (verb)
            {
                case "tap": WithObject(rest, EngineHost.Tap); break;
                case "down": WithObject(rest, go => { EngineHost.PointerDown(go); EngineHost.Step(); }); break;
                case "up": WithObject(rest, go => { EngineHost.PointerUp(go); EngineHost.Step(); }); break;
                case "drag":
                {
                    string[] words = rest.Split(' ');
                    // The last two words are DX and DY and everything before them is the name, for
                    // example "drag SwipeArea -300 0". Invariant culture makes "0.5" parse
                    // whatever the machine's locale.
                    if (words.Length >= 3 && float.TryParse(words[^2], NumberStyles.Float, CultureInfo.InvariantCulture, out float dx)
                        && float.TryParse(words[^1], NumberStyles.Float, CultureInfo.InvariantCulture, out float dy))
                        WithObject(string.Join(" ", words[..^2]), go => EngineHost.Drag(go, dx, dy));
                    else Console.WriteLine("drag takes NAME DX DY");
                    break;
                }
                case "focus": EngineHost.Focus(rest == "on"); break;
                case "key":
                    if (Enum.TryParse(rest, true, out KeyCode key)) { EngineHost.PressKey(key); EngineHost.Step(); EngineHost.Step(); }
                    else Console.WriteLine("No key named " + rest);
                    break;
                case "gui": EngineHost.ClickGui(rest); EngineHost.Step(); break;
                case "type":
                {
                    // NAME [N] TEXT: an InputField, else the OnGUI text field drawn after the label NAME.
                    string[] words = rest.Split(' ', 3);
                    // A second word that parses as an int is taken as the index: "type Field 2
                    // Bob" types "Bob" into the second Field. "type Field 5 apples" therefore
                    // types "apples", not "5 apples".
                    bool numbered = words.Length == 3 && int.TryParse(words[1], out _);
                    string name = numbered ? words[0] + " " + words[1] : words[0];
                    // The text keeps its inner spaces; only the gap after the name is trimmed.
                    string text = numbered ? words[2] : rest.Substring(words[0].Length).TrimStart();
                    GameObject go = Find(name);
                    if (go != null) { EngineHost.TypeText(go, text); EngineHost.Step(); }
                    else if (!EngineHost.TypeGui(words[0], text)) Console.WriteLine("No active object or OnGUI text field named " + name);
                    break;
                }
                case "wait":
                    if (float.TryParse(rest, NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds)) EngineHost.Run(seconds);
                    else Console.WriteLine("wait takes seconds");
                    break;
                case "load": SceneManager.LoadScene(rest); EngineHost.Step(); EngineHost.Step(); break;
                case "quit": Application.Quit(); EngineHost.Step(); break;
                default: Console.WriteLine("Actions: tap NAME [N], down NAME [N], up NAME [N], drag NAME DX DY, focus off|on, key NAME, gui LABEL, type NAME [N] TEXT, wait SECONDS, load SCENE, quit"); break;
            }
        }

        /// <summary>
        /// The active object of that name that was made last (the one on top); "NAME N" is the Nth of
        /// that name, 1 the first made.
        /// </summary>
        public static GameObject Find(string name)
        {
            List<GameObject> named = Named(name);
            int space = name.LastIndexOf(' ');
            // A trailing number counts as an index only when no object has the full name. "NAME
            // 0", or an index past the count, gives null.
            if (named.Count == 0 && space > 0 && int.TryParse(name.Substring(space + 1), out int n))
                return Named(name.Substring(0, space)).ElementAtOrDefault(n - 1);
            return named.LastOrDefault();
        }

        static List<GameObject> Named(string name) =>
            UnityEngine.Object.FindObjectsOfType<Transform>().Select(t => t.gameObject).Where(g => g.name == name)
                .OrderBy(g => g.GetInstanceID()).ToList();

        static void WithObject(string name, Action<GameObject> action)
        {
            GameObject go = Find(name);
            if (go == null) Console.WriteLine("No active object named " + name);
            else action(go);
        }

        public static List<Window> OpenWindows()
        {
            var service = UnityEngine.Object.FindObjectOfType<WindowService>();
            // Reads the service's "windows" field and drops destroyed or null entries. With no
            // service, the list is empty.
            return service == null ? new List<Window>() : SceneKit.Get<List<Window>>(service, "windows").Where(w => w != null).ToList();
        }

        public static void PrintScreen()
        {
            List<Window> windows = OpenWindows();
            Console.WriteLine("[scene] " + SceneManager.GetActiveScene().name
                + " | [windows] " + (windows.Count == 0 ? "none" : string.Join(", ", windows.Select(w => w.name.Replace("(Clone)", "")))));
            // Empty texts are left out and newlines become spaces, keeping each screen to one line
            // per section.
            string shown = string.Join(" | ", Shown<Text>(windows).Where(t => !string.IsNullOrEmpty(t.text)).Select(t => t.name + ": " + t.text.Replace("\n", " ")));
            if (shown.Length > 0) Console.WriteLine("[texts] " + shown);
            string images = string.Join(" | ", Shown<Image>(windows).Where(i => i.sprite != null).Select(i => i.name + ": " + i.sprite.name));
            if (images.Length > 0) Console.WriteLine("[images] " + images);
            if (windows.Count > 0)
            {
                // Toggles are listed from the top window only.
                string toggles = string.Join(" | ", windows.Last().GetComponentsInChildren<Toggle>().Select(t => t.name + ": " + (t.isOn ? "on" : "off")));
                if (toggles.Length > 0) Console.WriteLine("[toggles] " + toggles);
            }
            string[] sounds = EngineHost.TakeSoundsStarted();
            AudioMixerSnapshot snapshot = Boot.Mixer.currentSnapshot;
            // The audio line appears only when there is a snapshot or a sound to show.
            if (snapshot != null || sounds.Length > 0)
                Console.WriteLine("[audio] " + string.Join(" | ", new[] { snapshot != null ? "snapshot " + snapshot.name : null,
                    sounds.Length > 0 ? "played " + string.Join(", ", sounds) : null }.Where(part => part != null)));
        }

        /// <summary>What the top window shows, or, with no window open, what the scene shows outside windows.</summary>
        static IEnumerable<T> Shown<T>(List<Window> windows) where T : Component => windows.Count > 0
            ? windows.Last().GetComponentsInChildren<T>()
            : UnityEngine.Object.FindObjectsOfType<T>().Where(c => c.GetComponentInParent<Window>() == null);
    }
}
