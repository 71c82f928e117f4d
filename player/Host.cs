using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The engine's part that a player sees: starting the game, clicks on buttons and toggles, and the
/// texts now on screen.
/// </summary>
public static class Host
{
    /// <summary>
    /// Each static field of the scripts with the value it had before the first start: its
    /// initialiser's, else its default.
    /// </summary>
    static Dictionary<FieldInfo, object> initialStatics;

    /// <summary>
    /// Starts the game as a new process would: the scripts' static fields get their first values
    /// back, then the scene is loaded.
    /// </summary>
    public static void Start(string scene)
    {
        Scenes.Register();
        initialStatics ??= typeof(CurrentLevelController).Assembly.GetTypes()
            .SelectMany(type => type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
            .Where(field => !field.IsLiteral && !field.IsInitOnly)
            .ToDictionary(field => field, field => field.GetValue(null));
        foreach (var pair in initialStatics) pair.Key.SetValue(null, pair.Value);
        Engine.Boot(scene);
    }

    /// <summary>
    /// Clicks the active, interactable Button or Toggle on the object of that name (a command's
    /// menu item answers to its CallbackName), if a player could reach it: on screen and drawn
    /// above every shown panel that blocks clicks. False when there is none.
    /// </summary>
    public static bool Click(string name)
    {
        if (!Engine.Objects.Any(go => AnswersTo(go, name) && go.activeInHierarchy)) return false;
        foreach (GameObject go in DrawOrder().AsEnumerable().Reverse())
        {
            if (!go.activeInHierarchy || !OnScreen(go.transform)) continue;
            if (AnswersTo(go, name))
            {
                var button = go.GetComponent<Button>();
                if (button != null && button.enabled && button.IsInteractable())
                {
                    button.onClick.Invoke();
                    return true;
                }
                var toggle = go.GetComponent<Toggle>();
                if (toggle != null && toggle.enabled && toggle.IsInteractable())
                {
                    toggle.Click();
                    return true;
                }
            }
            // Its children are drawn after it and were passed already; all else lies under it.
            if (go.GetComponent<BlocksClicks>() != null && (go.GetComponent<Image>() is not Image image || image.enabled)) return false;
        }
        return false;
    }

    static bool AnswersTo(GameObject go, string name)
    {
        if (go.name == name) return true;
        var item = go.GetComponent<UICommandItem>();
        return item != null && item.command != null && item.command.CallbackName == name;
    }

    /// <summary>
    /// Every live object in the order Unity draws it: the roots as made, each object before its
    /// children, and children in sibling order.
    /// </summary>
    static List<GameObject> DrawOrder()
    {
        var drawn = new List<GameObject>();
        void Visit(Transform t)
        {
            drawn.Add(t.gameObject);
            foreach (Transform child in t) Visit(child);
        }
        foreach (GameObject go in Engine.Objects.Where(o => o.transform.parent == null).ToList()) Visit(go.transform);
        return drawn;
    }

    /// <summary>
    /// The texts on screen, as "object: text": active, not transparent, not in a hidden group and
    /// not moved below the screen.
    /// </summary>
    public static List<string> Look()
    {
        var lines = new List<string>();
        foreach (GameObject go in Engine.Objects)
        {
            if (!go.activeInHierarchy || !OnScreen(go.transform)) continue;
            foreach (Graphic g in new Graphic[] { go.GetComponent<Text>(), go.GetComponent<TextMeshProUGUI>() })
            {
                if (g == null || !g.enabled || g.color.a <= 0f) continue;
                string text = g is Text t ? t.text : ((TextMeshProUGUI)g).text;
                if (!string.IsNullOrEmpty(text)) lines.Add(go.name + ": " + text.Replace("\n", " "));
            }
        }
        return lines;
    }

    static bool OnScreen(Transform t)
    {
        if (t.position.y < -540f) return false;
        for (; t != null; t = t.parent)
        {
            var group = t.gameObject.GetComponent<CanvasGroup>();
            if (group != null && group.alpha <= 0f) return false;
        }
        return true;
    }

    /// <summary>Runs one typed line; returns false on quit.</summary>
    public static bool Command(string line)
    {
        string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return true;
        switch (words[0])
        {
            case "click" when words.Length > 1:
                string name = string.Join(" ", words.Skip(1));
                if (!Click(name)) Console.WriteLine("Nothing to click: " + name);
                Engine.Step(1f / 60f);
                break;
            case "wait" when words.Length > 1:
                Engine.Run(float.Parse(words[1], CultureInfo.InvariantCulture));
                break;
            case "drag" when words.Length > 2:
                Input.QueueDrag(new Vector2(float.Parse(words[1], CultureInfo.InvariantCulture), float.Parse(words[2], CultureInfo.InvariantCulture)));
                Engine.Run(3f / 60f);
                break;
            case "look":
                Console.WriteLine("-- " + Engine.ActiveScene + " --");
                foreach (string text in Look()) Console.WriteLine(text);
                break;
            case "quit":
                return false;
            default:
                Console.WriteLine("Commands: click NAME | wait SECONDS | drag DX DY | look | quit");
                break;
        }
        return !Engine.QuitRequested;
    }
}
