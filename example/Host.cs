// The example host: does the engine's part for the game's scripts on the engine stand-in. It lays
// out MainScene and the Demo scene (Scenes.cs), runs frames of 1/30 s and passes on what it reads
// from standard input, one command a line: taps, keys, text, and Android's callbacks.
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public static class Host
{
    public static void Main(string[] args)
    {
        // UTF-8 output lets the scenes' texts, including any Chinese ones, print as they are.
        Console.OutputEncoding = Encoding.UTF8;
        // "manifest" as the first argument runs the manifest step instead of a scene; a second
        // argument of "cn" picks the Chinese package, product name and key.
        if (args.Length > 0 && args[0] == "manifest")
        {
            Manifest(args.Length > 1 && args[1] == "cn");
            return;
        }
        // With no argument the host opens MainScene, so a named scene such as Demo must be the
        // first argument.
        Open(args.Length > 0 ? args[0] : "MainScene");
        string line;
        // Commands are read until standard input ends; each line is handled on its own by Run.
        while ((line = Console.ReadLine()) != null)
        {
            Run(line);
        }
    }

    /// <summary>Runs AndroidMainfestScript in the current folder as the editor menu does.</summary>
    public static void Manifest(bool chinese)
    {
        AndroidMainfestScript script = AndroidMainfestScript.getInstance();
        if (chinese)
        {
            script.init_pkg_value(script.chinese_packageName, script.chinese_umentKey);
            script.init_pkg_value1(script.chinese_productName, script.companeName, script.chinese_packageName);
        }
        else
        {
            script.init_pkg_value(script.packageName, script.umentKey);
            script.init_pkg_value1(script.productName, script.companeName, script.packageName);
        }
    }

    public static void Open(string scene)
    {
        // Reset first, so nothing from an earlier run survives, kept objects included; then both
        // scenes are registered, because a script may ask for either later.
        Engine.Reset();
        Engine.RegisterScene("MainScene", Scenes.MainScene);
        Engine.RegisterScene("Demo", Scenes.DemoScene);
        Engine.LoadScene(scene);
        // One frame right after loading runs the Start messages before the first command arrives.
        Engine.Frame();
    }

    /// <summary>Carries out one command; every command but wait and screen then runs one frame.</summary>
    public static void Run(string line)
    {
        // The line is split into at most three words, so the third keeps its spaces: "type
        // Canvas/StartPanel/NameInput Ann Lee" puts "Ann Lee" into the field.
        string[] words = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0 || words[0].StartsWith("#"))
        {
            return;
        }
        // Each command is echoed before its output, so a transcript shows which command printed
        // what.
        Console.WriteLine("> " + line.Trim());
        try
        {
            switch (words[0])
            {
                case "wait":
                    // Seconds become whole frames: "wait 2.5" gives 2.5 / (1/30) = 75 frames. A
                    // missing number lands in the catch below as IndexOutOfRangeException, and a
                    // bad one as FormatException.
                    int frames = (int)Math.Round(double.Parse(words[1], CultureInfo.InvariantCulture) / Engine.FrameTime);
                    for (int i = 0; i < frames; i++)
                    {
                        Engine.Frame();
                    }
                    return;
                case "screen":
                    foreach (GameObject root in Engine.Roots())
                    {
                        Print(root, root.name);
                    }
                    return;
                case "key":
                    // The key must be spelled as a KeyCode name, such as Escape; Enum.Parse is
                    // case-sensitive here and throws ArgumentException for an unknown name.
                    Engine.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), words[1]));
                    break;
                case "type":
                    // Without text after the path the field is emptied.
                    Find(words[1]).GetComponent<InputField>().text = words.Length > 2 ? words[2] : string.Empty;
                    break;
                case "toggle":
                    Toggle toggle = Find(words[1]).GetComponent<Toggle>();
                    toggle.isOn = !toggle.isOn;
                    break;
                case "open":
                case "close":
                    // Only the object's own active flag changes; it stays hidden if a parent is
                    // inactive.
                    Find(words[1]).SetActive(words[0] == "open");
                    break;
                default:
                    // Any other first word is an object path, the second a method name and the
                    // optional third its one argument, e.g. "ADManager onVideoComplete 1".
                    if (words.Length < 2)
                    {
                        throw new ArgumentException("unknown command");
                    }
                    Find(words[0]).SendMessage(words[1], words.Length > 2 ? words[2] : null);
                    break;
            }
        }
        catch (Exception e) when (e is ArgumentException || e is FormatException || e is IndexOutOfRangeException || e is NullReferenceException)
        {
            Console.WriteLine("host: " + e.Message);
            return;
        }
        // The frame lets Update and the other messages react to what the command changed.
        Engine.Frame();
    }

    /// <summary>An object by its path from its root, such as Canvas/StartPanel; inactive ones too.</summary>
    public static GameObject Find(string path)
    {
        string[] names = path.Split('/');
        // Only the first root with the name is searched, so a later root of the same name can't be
        // reached this way.
        Transform found = Engine.Roots().Where(root => root.name == names[0]).Select(root => root.transform).FirstOrDefault();
        for (int i = 1; i < names.Length && found != null; i++)
        {
            // Each later name is looked up among the children of the previous match; the loop
            // stops at the first name that is missing.
            found = found.Find(names[i]);
        }
        if (found == null)
        {
            // ArgumentException is one of the errors Run catches, so a bad path prints a message
            // instead of ending the host.
            throw new ArgumentException("no object at " + path);
        }
        return found.gameObject;
    }

    // Prints what the screen shows: each active Text, Image, Toggle and InputField with its value.
    private static void Print(GameObject go, string path)
    {
        // An inactive object hides its whole subtree, as on screen.
        if (!go.activeInHierarchy)
        {
            return;
        }
        Text text = go.GetComponent<Text>();
        Image image = go.GetComponent<Image>();
        Toggle toggle = go.GetComponent<Toggle>();
        InputField input = go.GetComponent<InputField>();
        if (text != null) Console.WriteLine(path + ": \"" + text.text + "\"");
        if (image != null) Console.WriteLine(path + ": [image" + (image.sprite != null ? " " + image.sprite.name : string.Empty) + "]");
        if (toggle != null) Console.WriteLine(path + ": [" + (toggle.isOn ? "on" : "off") + "]");
        if (input != null) Console.WriteLine(path + ": [input \"" + input.text + "\"]");
        // Children print depth-first after their parent, with paths in the form that Find takes.
        for (int i = 0; i < go.transform.childCount; i++)
        {
            Transform child = go.transform.GetChild(i);
            Print(child.gameObject, path + "/" + child.name);
        }
    }
}
