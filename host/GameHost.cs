// Unity's part of the game, not the game's: starts the game at scene 0, runs the frames, and takes
// the player's input as typed commands, one a line (a file can be piped in). `show` prints the
// screen as text.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Constructor and Run must work in order. The constructor resets the engine, builds the prefabs
/// and loads scene 0. Run then parses one command, acts on UI components or feeds Input and Engine,
/// and advances frames. Control&lt;T&gt; resolves a typed name or path to a live control.
/// </summary>
public class GameHost
{
    public const string Commands = "click NAME | tap X Z | type NAME TEXT | toggle NAME on|off | slide NAME VALUE | "
        + "key escape | drag DX DY | pinch D | wait SECONDS | show | quit";

    /// <summary>
    /// The prefabs are built before the scene builder is hooked up and scene 0 is loaded.
    /// Scenes.Build passes the prefab dictionary to Layout.Wire, which looks keys up in it, so it
    /// must already exist.
    /// </summary>
    public GameHost(string dataPath)
    {
        Engine.Reset(dataPath);
        Scenes.BuildPrefabs();
        Engine.SceneBuilder = Scenes.Build;
        Engine.LoadScene(0);
        Engine.RunFrame();
    }

    static int Main(string[] args)
    {
        // The data folder can be overridden only by exactly the two arguments "--data PATH". Any
        // other argument list falls back to a "light-puzzle" folder under the local application
        // data folder.
        string data = args.Length == 2 && args[0] == "--data" ? args[1]
            : Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "light-puzzle");
        var host = new GameHost(data);
        Console.WriteLine("Commands: " + Commands);
        string line;
        // Input ends in three ways: the engine requests a quit, standard input runs out (the end
        // of a piped file), or a line trims to exactly "quit".
        while (!Engine.QuitRequested && (line = Console.ReadLine()) != null && line.Trim() != "quit")
            Console.Write(host.Run(line));
        // After a game-side quit no `show` follows, so the events still queued are printed here.
        if (Engine.QuitRequested) Console.Write(ScreenText.Events());
        return 0;
    }

    /// <summary>Carries out one command; returns what it prints.</summary>
    public string Run(string line)
    {
        // The line splits into at most three words, so the third keeps its inner spaces. For
        // example, "type if_Name My level" gives ["type", "if_Name", "My level"].
        string[] words = line.Trim().Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
        // Blank lines and lines starting with # print nothing and run no frame.
        if (words.Length == 0 || words[0].StartsWith("#")) return "";
        try
        {
            switch (words[0])
            {
                case "show": return ScreenText.Show();
                // `wait` returns at once, so it skips the extra frame that other commands run
                // below.
                case "wait": Engine.RunFor(Number(words[1])); return "";
                case "click":
                    // The rest of the trimmed line after "click " is the path. This lets labels
                    // with spaces be used, e.g. "click Player Store".
                    Button button = Control<Button>(line.Trim().Substring(6));
                    // A disabled button returns a message and no frame is run.
                    if (!button.interactable) return button.name + " is disabled\n";
                    Invoke(() => button.onClick.Invoke());
                    break;
                case "type":
                    // The text is set directly, not through Invoke. If no text is given, the field
                    // is cleared.
                    Control<InputField>(words[1]).text = words.Length > 2 ? words[2] : "";
                    break;
                case "toggle":
                    Toggle toggle = Control<Toggle>(words[1]);
                    // Any word other than "on" switches the toggle off.
                    Invoke(() => toggle.isOn = words[2] == "on");
                    break;
                case "slide":
                    Slider slider = Control<Slider>(words[1]);
                    Invoke(() => slider.value = Number(words[2]));
                    break;
                case "key":
                    if (words[1] != "escape") return "Only the escape key is known\n";
                    Input.PressKey(KeyCode.Escape);
                    break;
                case "tap":
                    // `tap` splits on single spaces. A doubled space therefore leaves an empty
                    // part, which fails to parse and reports "Not a number".
                    string[] xz = line.Trim().Split(' ');
                    RaycastHit hit;
                    // The ray starts at height 20 above (X, Z) and points straight down, reaching
                    // 40 units, so down to y = -20. Layer 2 is masked out. For example, "tap 1 -2"
                    // casts from (1, 20, -2).
                    if (!Physics.Raycast(new Ray(new Vector3(Number(xz[1]), 20, Number(xz[2])), Vector3.down), out hit, 40, ~(1 << 2)))
                        return "Nothing at " + xz[1] + " " + xz[2] + "\n";
                    // An Ended touch is fed first, then the object of the hit collider is pressed.
                    Input.Feed(new Touch { phase = TouchPhase.Ended });
                    Engine.Press(hit.collider.gameObject);
                    break;
                case "drag":
                    string[] d = line.Trim().Split(' ');
                    // One moving touch at the fixed point (500, 500) carries the drag. For
                    // example, "drag 10 -5" gives a delta of (10, -5).
                    Input.Feed(new Touch { phase = TouchPhase.Moved, position = new Vector2(500, 500), deltaPosition = new Vector2(Number(d[1]), Number(d[2])) });
                    break;
                case "pinch":
                    // Two touches, fingers 0 and 1, move apart along y = 500 by half of D each.
                    // For example, "pinch 100" gives spread 50: finger 0 at (350, 500) with delta
                    // -50, finger 1 at (650, 500) with delta +50. A negative D moves them
                    // together.
                    float spread = Number(words[1]) / 2;
                    Input.Feed(new Touch { phase = TouchPhase.Moved, position = new Vector2(400 - spread, 500), deltaPosition = new Vector2(-spread, 0) },
                        new Touch { fingerId = 1, phase = TouchPhase.Moved, position = new Vector2(600 + spread, 500), deltaPosition = new Vector2(spread, 0) });
                    break;
                default: return "Unknown command. " + Commands + "\n";
            }
        }
        catch (InvalidOperationException e) { return e.Message + "\n"; }
        catch (IndexOutOfRangeException) { return "Missing argument. " + Commands + "\n"; }
        catch (FormatException) { return "Not a number. " + Commands + "\n"; }
        // A successful command runs one frame. If Engine.Loads changes during it, a second frame
        // runs before returning.
        int loads = Engine.Loads;
        Engine.RunFrame();
        if (Engine.Loads != loads) Engine.RunFrame();
        return "";
    }

    /// <summary>
    /// The invariant culture makes "0.5" parse on any system locale; "0,5" throws FormatException.
    /// </summary>
    static float Number(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

    /// <summary>A listener's exception is logged and play goes on, as in the engine.</summary>
    static void Invoke(Action action)
    {
        // Every exception thrown inside the action is logged here instead of reaching the catches
        // in Run.
        try { action(); }
        catch (Exception e) { Debug.LogException(e); }
    }

    /// <summary>
    /// The first active control whose object name or label is the last part of the path; earlier
    /// parts name its ancestors, e.g. "cont5/2", and "#N" picks the Nth match, e.g. "b_Load#2".
    /// </summary>
    public static T Control<T>(string path) where T : Component
    {
        // A path such as "cont5/2" gives the parts ["cont5", "2"]. The last part names the
        // control, and earlier parts name its ancestors.
        string[] parts = path.Trim().Split('/');
        string[] last = parts.Last().Split('#');
        // "b_Load#2" gives nth = 2, and no suffix gives 1. A suffix that is not an integer throws
        // FormatException, which Run reports as "Not a number". A zero or negative N skips
        // nothing, so it acts like 1.
        int nth = last.Length > 1 ? int.Parse(last[1]) : 1;
        // The last part is replaced by its bare name, so Under only compares the earlier parts
        // against ancestors.
        parts[parts.Length - 1] = last[0];
        // Only active subtrees are walked, because ScreenText.Active stops at an inactive object.
        // A candidate matches by object name or by its joined label text, as shown by `show`.
        // Matches are counted in tree order.
        T found = Engine.Roots().SelectMany(ScreenText.Active).Select(go => go.GetComponent<T>())
            .Where(c => c != null && (c.name == last[0] || ScreenText.Label(c.gameObject) == last[0]) && Under(c.transform, parts))
            .Skip(nth - 1).FirstOrDefault();
        // Run turns this exception into its message, e.g. "No active Button named b_X".
        if (found == null) throw new InvalidOperationException("No active " + typeof(T).Name + " named " + path.Trim());
        return found;
    }

    static bool Under(Transform t, string[] parts)
    {
        // Ancestor parts are matched from the nearest upward, and unmatched ancestors in between
        // are skipped. So "cont5/2" accepts a "2" anywhere under any "cont5". A single-part path
        // starts with i = -1 and always passes.
        int i = parts.Length - 2;
        for (Transform p = t.parent; p != null && i >= 0; p = p.parent)
            if (p.name == parts[i]) i--;
        return i < 0;
    }
}
