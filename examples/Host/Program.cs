using System;
using System.Collections.Generic;
using System.Linq;
using H.Framework.Windows;
using UnityEngine;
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
        public static void Main(string[] args)
        {
            Boot.Start();
            EngineHost.Step();
            PrintScreen();
            string line;
            while (!EngineHost.QuitRequested && (line = Console.ReadLine()) != null)
            {
                line = line.Trim();
                if (line.Length == 0 || line.StartsWith("#")) continue;
                Console.WriteLine("> " + line);
                Perform(line);
                PrintScreen();
            }
            if (!EngineHost.QuitRequested) { Application.Quit(); EngineHost.Step(); }
        }

        public static void Perform(string line)
        {
            string[] parts = line.Split(' ', 2);
            string verb = parts[0].ToLowerInvariant(), rest = parts.Length > 1 ? parts[1].Trim() : "";
            switch (verb)
            {
                case "tap": WithObject(rest, EngineHost.Tap); break;
                case "down": WithObject(rest, go => { EngineHost.PointerDown(go); EngineHost.Step(); }); break;
                case "up": WithObject(rest, go => { EngineHost.PointerUp(go); EngineHost.Step(); }); break;
                case "key":
                    if (Enum.TryParse(rest, true, out KeyCode key)) { EngineHost.PressKey(key); EngineHost.Step(); EngineHost.Step(); }
                    else Console.WriteLine("No key named " + rest);
                    break;
                case "gui": EngineHost.ClickGui(rest); EngineHost.Step(); break;
                case "type":
                {
                    string[] nameAndText = rest.Split(' ', 2);
                    WithObject(nameAndText[0], go => { EngineHost.TypeText(go, nameAndText.Length > 1 ? nameAndText[1] : ""); EngineHost.Step(); });
                    break;
                }
                case "wait":
                    if (float.TryParse(rest, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out float seconds)) EngineHost.Run(seconds);
                    else Console.WriteLine("wait takes seconds");
                    break;
                case "load": SceneManager.LoadScene(rest); EngineHost.Step(); EngineHost.Step(); break;
                case "quit": Application.Quit(); EngineHost.Step(); break;
                default: Console.WriteLine("Actions: tap NAME, down NAME, up NAME, key NAME, gui LABEL, type NAME TEXT, wait SECONDS, load SCENE, quit"); break;
            }
        }

        /// <summary>The active object of that name that was made last: the one on top.</summary>
        public static GameObject Find(string name) =>
            UnityEngine.Object.FindObjectsOfType<Transform>().Select(t => t.gameObject).Where(g => g.name == name)
                .OrderBy(g => g.GetInstanceID()).LastOrDefault();

        static void WithObject(string name, Action<GameObject> action)
        {
            GameObject go = Find(name);
            if (go == null) Console.WriteLine("No active object named " + name);
            else action(go);
        }

        public static List<Window> OpenWindows()
        {
            var service = UnityEngine.Object.FindObjectOfType<WindowService>();
            return service == null ? new List<Window>() : SceneKit.Get<List<Window>>(service, "windows").Where(w => w != null).ToList();
        }

        public static void PrintScreen()
        {
            List<Window> windows = OpenWindows();
            Console.WriteLine("[scene] " + SceneManager.GetActiveScene().name
                + " | [windows] " + (windows.Count == 0 ? "none" : string.Join(", ", windows.Select(w => w.name.Replace("(Clone)", "")))));
            IEnumerable<Text> texts = windows.Count > 0
                ? windows.Last().GetComponentsInChildren<Text>()
                : UnityEngine.Object.FindObjectsOfType<Text>().Where(t => t.GetComponentInParent<Window>() == null);
            string shown = string.Join(" | ", texts.Where(t => !string.IsNullOrEmpty(t.text)).Select(t => t.name + ": " + t.text.Replace("\n", " ")));
            if (shown.Length > 0) Console.WriteLine("[texts] " + shown);
            if (windows.Count > 0)
            {
                string toggles = string.Join(" | ", windows.Last().GetComponentsInChildren<Toggle>().Select(t => t.name + ": " + (t.isOn ? "on" : "off")));
                if (toggles.Length > 0) Console.WriteLine("[toggles] " + toggles);
            }
        }
    }
}
