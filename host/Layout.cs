// Unity's part of the game, not the game's: builds the objects a scene or prefab would hold from a
// short text layout, and wires each script's public fields to the objects named like them, as the
// scenes' inspector settings did.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

static class Layout
{
    static readonly Dictionary<string, Type> types = typeof(LevelManager).Assembly.GetTypes()
        .Concat(typeof(GameObject).Assembly.GetTypes()).Where(t => t.IsPublic && typeof(Component).IsAssignableFrom(t))
        .GroupBy(t => t.Name).ToDictionary(g => g.Key, g => g.First());

    /// <summary>
    /// One object a line, two spaces of indent a level: [-]NAME [+Component] [:Kind] [#Tag] ["text"]
    /// [labelName]. '-' starts the object inactive and '~' in a name stands for a space. The kind
    /// follows the name's prefix (b_ button, tx_ text, tg_ toggle, sl_ slider, if_ input field, img_
    /// image) unless :Kind names it; a button's label is a child Text named labelName (or "Text").
    /// Returns the top-level objects.
    /// </summary>
    public static List<GameObject> Build(string text, Transform parent = null)
    {
        var stack = new List<Transform> { parent };
        var tops = new List<GameObject>();
        foreach (string raw in text.Split('\n'))
        {
            string line = raw.TrimEnd();
            if (line.Trim().Length == 0) continue;
            int depth = (line.Length - line.TrimStart().Length) / 2;
            List<string> tokens = Regex.Matches(line.Trim(), "\"[^\"]*\"|\\S+").Select(m => m.Value).ToList();
            GameObject go = Make(tokens, stack[depth]);
            if (depth == 0) tops.Add(go);
            stack.RemoveRange(depth + 1, stack.Count - depth - 1);
            stack.Add(go.transform);
        }
        return tops;
    }

    static GameObject Make(List<string> tokens, Transform parent)
    {
        string name = tokens[0].TrimStart('-').Replace('~', ' ');
        string kind = tokens.Where(t => t.StartsWith(":")).Select(t => t.Substring(1)).FirstOrDefault() ?? KindOf(name);
        string text = tokens.Where(t => t.StartsWith("\"")).Select(t => t.Trim('"')).FirstOrDefault();
        string label = tokens.Skip(1).FirstOrDefault(t => char.IsLetter(t[0]));
        var go = new GameObject(name, typeof(RectTransform));
        if (parent != null) go.transform.SetParent(parent, false);
        foreach (string t in tokens.Where(t => t.StartsWith("#"))) go.tag = t.Substring(1);
        switch (kind)
        {
            case "Button":
                go.AddComponent<Image>();
                go.AddComponent<Button>();
                Label(go, label ?? "Text", text);
                break;
            case "Toggle":
                go.AddComponent<Toggle>();
                Label(go, label ?? "Label", text);
                break;
            case "Text": go.AddComponent<Text>().text = text ?? ""; break;
            case "Slider": go.AddComponent<Slider>(); break;
            case "Input": go.AddComponent<InputField>(); break;
            case "Image": go.AddComponent<Image>(); break;
            case "RawImage": go.AddComponent<RawImage>(); break;
        }
        foreach (string t in tokens.Where(t => t.StartsWith("+"))) go.AddComponent(types[t.Substring(1)]);
        if (tokens[0].StartsWith("-")) go.SetActive(false);
        return go;
    }

    static void Label(GameObject go, string name, string text)
    {
        var label = new GameObject(name, typeof(RectTransform));
        label.transform.SetParent(go.transform, false);
        label.AddComponent<Text>().text = text ?? "";
    }

    static string KindOf(string name)
    {
        if (name.StartsWith("b_")) return "Button";
        if (name.StartsWith("tx_")) return "Text";
        if (name.StartsWith("tg_")) return "Toggle";
        if (name.StartsWith("sl_")) return "Slider";
        if (name.StartsWith("if_")) return "Input";
        if (name.StartsWith("img_")) return "Image";
        return "";
    }

    public static IEnumerable<GameObject> Tree(GameObject go)
    {
        yield return go;
        foreach (Transform child in go.transform)
            foreach (GameObject d in Tree(child.gameObject)) yield return d;
    }

    public static GameObject Find(string name) { return Engine.Roots().SelectMany(Tree).FirstOrDefault(go => go.name == name); }

    /// <summary>
    /// Fills every empty public object field of the scene's scripts: from the prefabs (by
    /// "Script.field" or "field"), else from the scene object named like the field (or its alias),
    /// looked for first inside the script's own panel, then outside the other scripts' panels, then
    /// anywhere.
    /// </summary>
    public static void Wire(Dictionary<string, GameObject> prefabs, Dictionary<string, string> aliases, Dictionary<string, string> panels)
    {
        var scripts = Engine.Roots().SelectMany(Tree).SelectMany(go => go.GetComponents<MonoBehaviour>())
            .Where(mb => mb.GetType().Assembly == typeof(LevelManager).Assembly).ToList();
        var panelObjects = panels.ToDictionary(p => p.Key, p => Find(p.Value));
        foreach (MonoBehaviour script in scripts)
        {
            string type = script.GetType().Name;
            GameObject own = panelObjects.ContainsKey(type) ? panelObjects[type] : null;
            var others = new HashSet<GameObject>(panelObjects.Where(p => p.Key != type && p.Value != null).Select(p => p.Value));
            foreach (FieldInfo f in script.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
            {
                if (!typeof(UnityEngine.Object).IsAssignableFrom(f.FieldType) || f.GetValue(script) as UnityEngine.Object != null) continue;
                string key = type + "." + f.Name, name = aliases.ContainsKey(key) ? aliases[key] : f.Name;
                GameObject found = prefabs.ContainsKey(key) ? prefabs[key] : prefabs.ContainsKey(name) ? prefabs[name]
                    : (own == null ? null : Tree(own).FirstOrDefault(go => go.name == name))
                      ?? Engine.Roots().SelectMany(r => Outside(r, others)).FirstOrDefault(go => go.name == name)
                      ?? Find(name);
                if (found == null) continue;
                f.SetValue(script, f.FieldType == typeof(GameObject) ? (object)found : found.GetComponent(f.FieldType));
            }
        }
    }

    static IEnumerable<GameObject> Outside(GameObject go, HashSet<GameObject> panels)
    {
        yield return go;
        if (panels.Contains(go)) yield break;
        foreach (Transform child in go.transform)
            foreach (GameObject d in Outside(child.gameObject, panels)) yield return d;
    }
}
