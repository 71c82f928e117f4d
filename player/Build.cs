using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Makes scene objects in code, as a scene file would hold them: objects, UI parts and wired
/// buttons. Art is left blank.
/// </summary>
public static class Build
{
    public static GameObject Obj(string name, Transform parent = null, bool active = true)
    {
        var go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent, false);
        if (!active) go.SetActive(false);
        return go;
    }

    public static GameObject At(string name, Vector3 position, Transform parent = null)
    {
        GameObject go = Obj(name, parent);
        go.transform.position = position;
        return go;
    }

    public static T Add<T>(string name, Transform parent = null, bool active = true) where T : Component =>
        Obj(name, parent, active).AddComponent<T>();

    public static Text Label(string name, Transform parent, string text = "", float alpha = 1f)
    {
        var label = Add<Text>(name, parent);
        label.text = text;
        label.color = new Color(1, 1, 1, alpha);
        return label;
    }

    public static TextMeshProUGUI Tmp(string name, Transform parent)
    {
        return Add<TextMeshProUGUI>(name, parent);
    }

    public static Image Image(string name, Transform parent, float alpha = 1f, bool active = true)
    {
        var image = Add<Image>(name, parent, active);
        image.color = new Color(1, 1, 1, alpha);
        return image;
    }

    /// <summary>A button with its label, wired to target.method(args).</summary>
    public static Button Button(string name, Transform parent, string label, UnityEngine.Object target, string method, params object[] args)
    {
        Button button = Add<Button>(name, parent);
        button.gameObject.AddComponent<Image>();
        Label(name + "Label", button.transform, label);
        button.onClick.AddPersistentListener(target, method, args);
        return button;
    }

    public static Toggle Toggle(string name, Transform parent, string label, UnityEngine.Object target, string method, params object[] args)
    {
        Toggle toggle = Add<Toggle>(name, parent);
        Label(name + "Label", toggle.transform, label);
        toggle.onValueChanged.AddPersistentListener(target, method, args);
        return toggle;
    }

    /// <summary>A panel holding a title text.</summary>
    public static GameObject Panel(string name, Transform parent, string title, bool active = false)
    {
        GameObject panel = Obj(name, parent, active);
        panel.AddComponent<Image>();
        if (title != null) Label(name + "Title", panel.transform, title);
        return panel;
    }

    public static GameObject[] Many(string prefix, int count, Transform parent, bool active = false)
    {
        var objects = new GameObject[count];
        for (int i = 0; i < count; i++) objects[i] = Obj(prefix + (i + 1), parent, active);
        return objects;
    }

    public static Animator Animated(string name, Transform parent = null, bool active = true) => Add<Animator>(name, parent, active);

    /// <summary>Three stars, each a "*" text, shown while its object is active.</summary>
    public static GameObject[] Stars(string prefix, Transform parent, bool active)
    {
        GameObject[] stars = Many(prefix, 3, parent, active);
        foreach (GameObject star in stars) star.AddComponent<Text>().text = "*";
        return stars;
    }

    /// <summary>Makes each object a full-screen panel that catches the clicks on what is drawn under it.</summary>
    public static void BlockClicks(params GameObject[] panels)
    {
        foreach (GameObject panel in panels) panel.AddComponent<BlocksClicks>();
    }

    /// <summary>Moves each object, in this order, after its siblings, so it is drawn above them.</summary>
    public static void ToFront(params GameObject[] objects)
    {
        foreach (GameObject go in objects) go.transform.SetParent(go.transform.parent, false);
    }
}

/// <summary>
/// A full-screen background (raycast target): while it shows, a click on anything drawn under it
/// stops there.
/// </summary>
public class BlocksClicks : Component { }
