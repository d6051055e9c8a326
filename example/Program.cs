// The host's part: starts at the Menu scene, then reads one command a line from standard input
// until the input ends or the game quits. README.md lists the commands.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
    public static void Main()
    {
        Scenes.Register();
        Engine.Start("Menu");
        Engine.Frame();
        string line;
        while (Application.isPlaying && (line = Console.ReadLine()) != null) {
            if (!Run(line.Split(' ', StringSplitOptions.RemoveEmptyEntries))) {
                Console.WriteLine("error: cannot read '" + line + "'");
            }
        }
    }

    static bool Run(string[] words)
    {
        switch (words) {
            case ["show"]:
                Show();
                return true;
            case ["button", var name]:
                return Button(name);
            case ["press", var name] when Key(name, out var key):
                Engine.Press(key);
                return true;
            case ["release", var name] when Key(name, out var key):
                Engine.Release(key);
                return true;
            case ["mouse", var x, var y] when float.TryParse(x, CultureInfo.InvariantCulture, out var px) && float.TryParse(y, CultureInfo.InvariantCulture, out var py):
                Engine.SetMouse(px, py);
                return true;
            case ["click", "0" or "1"]:
                Engine.Click(int.Parse(words[1]));
                return true;
            case ["frames", var count] when int.TryParse(count, out var n):
                for (int i = 0; i < n && Application.isPlaying; i++) Engine.Frame();
                return true;
            default:
                return false;
        }
    }

    static bool Key(string name, out KeyCode key) => Enum.TryParse(name, out key) && Enum.GetNames<KeyCode>().Contains(name);

    /// <summary>
    /// The UI button that calls public method name of the scene's MenuController or
    /// GameOverController, followed by the frame that handles it and the next, so that a scene
    /// that it loads has run its first frame.
    /// </summary>
    public static bool Button(string name)
    {
        var controller = (Component)GameObject.Find("MenuController")?.GetComponent<MenuController>()
            ?? GameObject.Find("GameOverController")?.GetComponent<GameOverController>();
        var method = controller?.GetType().GetMethod(name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
        if (method == null) return false;
        method.Invoke(controller, null);
        Engine.Frame();
        Engine.Frame();
        return true;
    }

    static void Show()
    {
        Console.WriteLine("scene " + Engine.scene);
        foreach (var o in Engine.objects) {
            string line = o.name + " at " + o.transform.position + ", angle " + o.transform.rotation.eulerAngles.z.ToString("0");
            for (var parent = o.transform.parent; parent != null; parent = parent.parent) line = "  " + line;
            var renderer = o.GetComponent<SpriteRenderer>();
            if (renderer != null) line += ", shows " + renderer.sprite?.name + (renderer.color.a == 0 ? " (hidden)" : "");
            var text = o.GetComponent<Text>();
            if (text != null) line += ", text \"" + text.text + "\"";
            Console.WriteLine(line);
        }
        Console.WriteLine("playing: " + string.Join(", ", AudioManager.instance.sounds.Where(s => s.source.isPlaying).Select(s => s.name)));
    }
}
