// Unity's part of the game, not the game's: prints the screen as text. The active texts and controls
// (disabled ones marked), what Quit, OpenURL, the ads and the sign-in screens did since the last
// `show`, the sounds being heard, and in the editor and the player the board as a grid.
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Show builds one text snapshot of the current scene and drains the event queue. Active and Label
/// are also used by GameHost.Control, so a control can be found by the same label text that `show`
/// prints.
/// </summary>
static class ScreenText
{
    static readonly string[] sceneNames = { "main menu", "level editor", "level player" };
    /// <summary>
    /// Colour() indexes this string by colorID, and an ID outside 0 to 7 prints "?".
    /// </summary>
    const string Colours = "rgbwkymc";

    public static string Show()
    {
        var sb = new StringBuilder();
        // The scene name array covers only indices 0 to 2.
        int level = Application.loadedLevel;
        sb.AppendLine("== Scene " + level + ": " + sceneNames[level] + " ==");
        foreach (Camera cam in Object.FindObjectsOfType<Camera>())
            sb.AppendLine("Camera " + cam.name + ": background " + Rgb(cam.backgroundColor) + View(cam));
        CanvasScaler scaler = Object.FindObjectOfType<CanvasScaler>();
        if (scaler != null) sb.AppendLine("UI scale " + scaler.scaleFactor.ToString("F2"));
        foreach (GameObject root in Engine.Roots()) foreach (string l in Lines(root)) sb.AppendLine(l);
        Board(sb);
        string sounds = string.Join(", ", Object.FindObjectsOfType<AudioSource>().Where(a => a.isAudible).Select(a => a.name));
        if (sounds.Length > 0) sb.AppendLine("Sounds: " + sounds);
        sb.Append(Events());
        return sb.ToString();
    }

    public static string Events()
    {
        // The queue is cleared after reading, so each event is printed once, either by `show` or
        // on quit.
        string text = string.Concat(Engine.Events.Select(e => "> " + e + "\n"));
        Engine.Events.Clear();
        return text;
    }

    public static IEnumerable<GameObject> Active(GameObject go)
    {
        // The walk stops at an inactive object, which hides its whole subtree even if children are
        // active themselves.
        if (!go.activeSelf) yield break;
        yield return go;
        foreach (Transform child in go.transform)
            foreach (GameObject d in Active(child.gameObject)) yield return d;
    }

    public static string Label(GameObject go)
    {
        // The label joins the non-empty texts of the object's active descendants, leaving out the
        // object itself. For b_BuyWithOP it gives "5 official stars".
        return string.Join(" ", Active(go).Skip(1).Select(d => d.GetComponent<Text>()).Where(t => t != null && t.text.Length > 0).Select(t => t.text));
    }

    static string View(Camera cam)
    {
        Vector3 p = cam.transform.position;
        // The camera's script picks the format. CameraPanAround is reported as orthographic and
        // CameraRotateAround as perspective; any other camera gets no extra text.
        return cam.GetComponent<CameraPanAround>() != null
            ? string.Format(", orthographic, size {0:F1}, over ({1:F1}, {2:F1})", cam.orthographicSize, p.x, p.z)
            : cam.GetComponent<CameraRotateAround>() != null
            ? string.Format(", perspective, at {0}, turned {1:F0} degrees", p, cam.transform.eulerAngles.y) : "";
    }

    static string Rgb(Color c)
    {
        // Alpha is printed only when it is not 1. The objective images print as (1.00, 1.00, 1.00,
        // 0.30).
        return string.Format("({0:F2}, {1:F2}, {2:F2}{3})", c.r, c.g, c.b, c.a == 1 ? "" : string.Format(", {0:F2}", c.a));
    }

    /// <summary>One line a text or control, panels as headers over their contents.</summary>
    static List<string> Lines(GameObject go)
    {
        var lines = new List<string>();
        // An inactive object contributes nothing, so its subtree is left out as well.
        if (!go.activeSelf) return lines;
        string own = Describe(go);
        // Buttons and toggles end the walk, so their label children are not listed again below
        // them.
        if (go.GetComponent<Button>() != null || go.GetComponent<Toggle>() != null)
        {
            lines.Add(own);
            return lines;
        }
        List<string> inner = go.transform.Cast<Transform>().SelectMany(t => Lines(t.gameObject)).ToList();
        // A header is printed for a UI object that has nothing of its own to describe but has
        // listed descendants, except Canvas and UIController. Otherwise its contents rise
        // unindented to the parent's level.
        bool header = own == null && inner.Count > 0 && go.transform is RectTransform && go.name != "Canvas" && go.name != "UIController";
        if (own != null || header) lines.Add(own ?? go.name);
        // Contents under a described object or header are indented two spaces, including after any
        // line breaks inside a text.
        lines.AddRange(inner.Select(l => own != null || header ? "  " + l.Replace("\n", "\n  ") : l));
        return lines;
    }

    static string Describe(GameObject go)
    {
        Button button = go.GetComponent<Button>();
        // When both are present, RawImage is preferred over Image as the tint source.
        Graphic tint = (Graphic)go.GetComponent<RawImage>() ?? go.GetComponent<Image>();
        string tinted = tint != null && tint.color != Color.white ? " (tint " + Rgb(tint.color) + ")" : "";
        if (button != null)
        {
            string extras = string.Concat(Active(go).Skip(1).Where(d => d.GetComponent<RawImage>() != null).Select(d => " <" + d.name + ">"));
            return "[" + go.name + "] " + Label(go) + extras + tinted + (button.interactable ? "" : " (disabled)");
        }
        Toggle toggle = go.GetComponent<Toggle>();
        if (toggle != null) return (toggle.isOn ? "[x] " : "[ ] ") + go.name + " " + Label(go);
        Slider slider = go.GetComponent<Slider>();
        if (slider != null) return go.name + " = " + slider.value.ToString("0.##");
        InputField field = go.GetComponent<InputField>();
        if (field != null) return go.name + ": \"" + field.text + "\"";
        Text text = go.GetComponent<Text>();
        // An empty Text returns null, so it produces no line.
        if (text != null) return text.text.Length > 0 ? go.name + ": " + text.text : null;
        // An img_ object is listed even untinted, since its tint text is then empty.
        if (tint != null && go.name.StartsWith("img_")) return go.name + tinted;
        return null;
    }

    /// <summary>The level's tiles, rows from +z down to -z, columns from -x to +x.</summary>
    static void Board(StringBuilder sb)
    {
        // The board is printed only in scenes that have "Game Controller", which are the editor
        // and the player.
        GameObject controller = GameObject.Find("Game Controller");
        if (controller == null) return;
        LevelGenerator level = controller.GetComponent<LevelGenerator>();
        // Integer halving centres the grid. Size 5 runs from -2 to 2, and size 4 from -2 to 1.
        int half = level.mapSizeX / 2, halfZ = level.mapSizeY / 2;
        var cells = new Dictionary<string, string>();
        foreach (MapBlock tile in Object.FindObjectsOfType<MapBlock>())
        {
            Color c = tile.GetComponent<Renderer>().material.color;
            // A green tile prints "+" and a red one "x". Otherwise the tile prints its colour
            // letter when colorID ≥ 0, or "." when it has none.
            cells[Key(tile.transform.position)] = c == Color.green ? "+" : c == Color.red ? "x" : tile.colorID >= 0 ? Colour(tile.colorID) : ".";
        }
        foreach (GameObject tool in GameObject.FindGameObjectsWithTag("Tool"))
        {
            V2_ToolController t = tool.GetComponent<V2_ToolController>();
            // Only emitters (ID 1) and receivers (ID 2) add a colour letter, e.g. "Er" for a red
            // emitter.
            string code = "?ERFMSBWT"[t.toolID] + (t.toolID == 1 || t.toolID == 2 ? Colour(t.colorID) : "");
            string key = Key(tool.transform.position), under;
            cells.TryGetValue(key, out under);
            // Yaw is rounded to quarter turns. For example, 90 gives ">" and 359 rounds to 4,
            // which % 4 turns into "^". Blocks print no facing. A tool standing on a tile marked
            // "x" keeps the x after its code.
            cells[key] = (t.toolID == 6 ? code : code + "^>v<"[Mathf.RoundToInt(tool.transform.eulerAngles.y / 90) % 4]) + (under == "x" ? "x" : "");
        }
        // Explosions are written last, so they replace whatever else is in their cell.
        foreach (GameObject boom in GameObject.FindGameObjectsWithTag("Explosion")) cells[Key(boom.transform.position)] = "*";
        sb.AppendLine("Board " + level.mapSizeX + "x" + level.mapSizeY + " (tap X Z):");
        sb.Append("  z\\x").AppendLine(string.Concat(Enumerable.Range(-half, level.mapSizeX).Select(x => x.ToString().PadLeft(4))));
        // Rows run from +z down. For a height of 5 they run from 2 to -2.
        for (int z = halfZ; z > halfZ - level.mapSizeY; z--)
        {
            sb.Append(z.ToString().PadLeft(5));
            for (int x = -half; x < level.mapSizeX - half; x++)
            {
                string cell;
                sb.Append((cells.TryGetValue(x + "," + z, out cell) ? cell : " ").PadLeft(4));
            }
            sb.AppendLine();
        }
        sb.AppendLine("  E emitter, R receiver, B block, F reflector, M/W 2-/3-way mixer, S/T 2-/3-way splitter;");
        sb.AppendLine("  colours " + Colours + " (red green blue white black yellow magenta cyan); facing ^ > v <;");
        sb.AppendLine("  a lone letter is a painted tile, * an explosion, + a free and x a taken tile while placing (after its tool)");
        foreach (GameObject mark in Engine.Roots().Where(go => go.name == "Highlight(Clone)"))
            sb.AppendLine("Highlight over " + Key(mark.transform.position).Replace(",", " "));
    }

    /// <summary>
    /// Cells are keyed by x and z rounded to the nearest integer, and height is ignored.
    /// </summary>
    static string Key(Vector3 p) { return Mathf.RoundToInt(p.x) + "," + Mathf.RoundToInt(p.z); }

    static string Colour(int id) { return id >= 0 && id < Colours.Length ? Colours[id].ToString() : "?"; }
}
