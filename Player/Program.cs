// The host that plays the engine's part: it builds scenes from their prefabs, runs frames, delivers clicks and
// pointer input from commands on standard input, and prints what the screen shows.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Reads one command per input line and drives EngineHost with it; click and show name objects by
/// the slash-joined names of active objects, from a scene root down.
/// </summary>
public static class Program
{
    /// <summary>Each scene and the prefabs (under Assets/Resources) it instantiates, in order.</summary>
    public static readonly Dictionary<string, string[]> Scenes = new Dictionary<string, string[]>
    {
        { "Start_Math24", new[] { "Prefabs/Managers", "Prefabs/Start_Math24" } },
        { "Menu_Brain_Math24", new[] { "Prefabs/Menu_Brain_Math24" } },
        { "MenuDetail_Math24", new[] { "Prefabs/MenuDetail_Math24" } },
        { "Level_Math24", new[] { "Prefabs/Level_Math24" } },
        { "Game10108", new[] { "Prefabs/Game10108Scene", "Prefabs/UIViewGame" } },
        { "Game10208", new[] { "Prefabs/Game10208Scene", "Prefabs/UIViewGame" } },
        { "Game10209", new[] { "Prefabs/Game10209Scene", "Prefabs/UIViewGame" } },
        { "Game10210", new[] { "Prefabs/Game10210Scene", "Prefabs/UIViewGame" } },
        { "Game10211", new[] { "Prefabs/Game10211Scene", "Prefabs/UIViewGame" } },
        { "Game10212", new[] { "Prefabs/Game10212Scene", "Prefabs/UIViewGame" } },
    };

    public static int Main(string[] args)
    {
        return Run(args, Console.In, Console.Out);
    }

    /// <summary>
    /// Every EngineHost setting, including the scene builder, is in place before the first scene
    /// loads. Run returns 0 on "quit" or at the end of input, and a malformed number in a command
    /// throws out of it.
    /// </summary>
    public static int Run(string[] args, TextReader input, TextWriter output)
    {
        EngineHost.Output = output;
        EngineHost.PrintLogs = args.Contains("--log");
        EngineHost.SceneNames = Scenes.Keys.ToList();
        EngineHost.ScriptAssemblies.Add(System.Reflection.Assembly.Load("Game"));
        EngineHost.SceneBuilder = BuildScene;
        EngineHost.LoadFirstScene("Start_Math24");
        // Half a second of frames lets the first scene settle before any command is read.
        Frames(0.5f);
        string line;
        while ((line = input.ReadLine()) != null)
        {
            // The first word is the command and everything after the first space is its argument,
            // so "click Canvas/OK#2" gives "click" and "Canvas/OK#2".
            string[] words = line.Trim().Split(' ', 2);
            string rest = words.Length > 1 ? words[1].Trim() : "";
            switch (words[0])
            {
                case "": break;
                case "quit": return 0;
                case "show": Show(output); break;
                case "wait": Frames(float.Parse(rest, CultureInfo.InvariantCulture)); break;
                case "click": Click(rest, output); break;
                // press and drag set the same held pointer at the new point, and each pointer
                // command runs exactly one frame.
                case "press": Pointer(rest, true); break;
                case "drag": Pointer(rest, true); break;
                case "release": Pointer(rest, false); break;
                // A tap is a held frame followed by a released frame at the same point.
                case "tap": Pointer(rest, true); Pointer(rest, false); break;
                default: output.WriteLine("unknown command: " + words[0]); break;
            }
        }
        return 0;
    }

    static bool BuildScene(string name)
    {
        // An unknown scene name builds nothing and returns false.
        if (!Scenes.TryGetValue(name, out string[] prefabs)) return false;
        foreach (string path in prefabs)
        {
            GameObject prefab = Resources.Load<GameObject>(path);
            // A missing prefab is reported and skipped while the rest are still built. Renaming
            // the copy drops the "(Clone)" suffix that Unity adds, so paths match prefab names.
            if (prefab == null) EngineHost.Output.WriteLine("missing prefab: " + path);
            else UnityEngine.Object.Instantiate(prefab).name = prefab.name;
        }
        return true;
    }

    static void Frames(float seconds)
    {
        // The step count is seconds / FrameTime rounded, and at least one. With a frame time of
        // 0.1, "wait 0.5" runs 5 frames and "wait 0" runs 1.
        for (int i = 0; i < Math.Max(1, (int)Math.Round(seconds / EngineHost.FrameTime)); i++) EngineHost.Step();
    }

    static void Pointer(string xy, bool held)
    {
        // Needs two numbers, x then y, separated by spaces; fewer throw.
        string[] p = xy.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        EngineHost.SetMouse(held, new Vector2(float.Parse(p[0], CultureInfo.InvariantCulture), float.Parse(p[1], CultureInfo.InvariantCulture)));
        EngineHost.Step();
    }

    /// <summary>
    /// Walks depth-first, parent before its children, building each path by joining names with "/".
    /// An inactive object hides its whole subtree.
    /// </summary>
    static IEnumerable<KeyValuePair<string, GameObject>> Active(GameObject go, string parentPath)
    {
        if (!go.activeInHierarchy) yield break;
        string path = parentPath.Length == 0 ? go.name : parentPath + "/" + go.name;
        yield return new KeyValuePair<string, GameObject>(path, go);
        foreach (Transform child in go.transform)
            foreach (KeyValuePair<string, GameObject> e in Active(child.gameObject, path)) yield return e;
    }

    static IEnumerable<KeyValuePair<string, GameObject>> All()
    {
        // The roots are copied into a list before the walk starts.
        return EngineHost.Roots.ToList().SelectMany(r => Active(r, ""));
    }

    static void Click(string path, TextWriter output)
    {
        // An optional "#n" suffix picks the nth match, counting from 1, so "OK#2" is the second
        // object matched by "OK". Without a suffix the first match is taken.
        int nth = path.Contains('#') ? int.Parse(path.Substring(path.IndexOf('#') + 1)) : 1;
        path = path.Split('#')[0];
        // A path matches a whole path or its trailing names, so "OK" matches "Canvas/Dialog/OK"
        // but not "Canvas/NotOK".
        GameObject target = All().Where(e => e.Key == path || e.Key.EndsWith("/" + path)).Select(e => e.Value).Skip(nth - 1).FirstOrDefault();
        if (target == null) { output.WriteLine("no active object at " + path); return; }
        // The click goes through the EventSystem during one step, then half a second of frames
        // lets its effects play out.
        EngineHost.Step(() => EventSystem.Click(target));
        Frames(0.5f);
    }

    static void Show(TextWriter output)
    {
        output.WriteLine("scene " + UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        foreach (KeyValuePair<string, GameObject> e in All())
        {
            GameObject go = e.Value;
            // Each slash adds two spaces of indent, so "Canvas/Panel/Label" is indented four
            // spaces.
            string line = new string(' ', 2 * e.Key.Count(c => c == '/')) + go.name;
            // " *" marks an object that takes click or pointer-down events.
            if (go.GetComponent<IPointerClickHandler>() != null || go.GetComponent<IPointerDownHandler>() != null) line += " *";
            Text text = go.GetComponent<Text>();
            if (text != null) line += " \"" + text.text + "\"";
            Image image = go.GetComponent<Image>();
            // The position is the local one, printed with at most two decimals.
            if (image != null && image.sprite != null) line += string.Format(CultureInfo.InvariantCulture, " at ({0:0.##},{1:0.##}) image {2}", go.transform.localPosition.x, go.transform.localPosition.y, image.sprite.name);
            SpriteRenderer sprite = go.GetComponent<SpriteRenderer>();
            if (sprite != null)
            {
                Vector3 p = go.transform.localPosition;
                line += string.Format(CultureInfo.InvariantCulture, " at ({0:0.##},{1:0.##}) rot {2:0}", p.x, p.y, go.transform.localEulerAngles.z);
                if (sprite.sprite != null) line += " sprite " + sprite.sprite.name;
            }
            output.WriteLine(line);
        }
    }
}
