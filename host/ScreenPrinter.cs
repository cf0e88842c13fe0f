/*
 * Prints what a player would see: each shown window with its active texts, images, buttons,
 * animator states and renderer materials, the GUI buttons, then both letters on the track.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

static class ScreenPrinter
{
    /// <summary>
    /// Prints at most two decimals in invariant culture, so 3.456 gives "3.46" and 2 gives "2".
    /// </summary>
    static string F(float v) { return v.ToString("0.##", CultureInfo.InvariantCulture); }

    public static void Print()
    {
        // If no UI root is found by this name, windows are skipped, but the GUI labels and the
        // letters are still printed.
        var root = GameObject.Find("UI Root(Clone)");
        if (root != null)
            foreach (Transform layer in root.transform)
                foreach (Transform window in layer)
                    if (window.gameObject.activeInHierarchy)
                    {
                        Console.WriteLine("[" + window.name.Replace("(Clone)", "") + "]" + Describe(window.gameObject));
                        Walk(window, "");
                    }
        if (Engine.GuiLabels.Count > 0) Console.WriteLine("gui buttons: " + string.Join(" | ", Engine.GuiLabels));
        var game = GameMgr.instance;
        // Without a GameMgr, nothing is printed for the letters.
        if (game == null) return;
        if (game.player != null) Console.WriteLine(Letter("player", game.player));
        if (game.robot != null) Console.WriteLine(Letter("robot", game.robot) + " ice=" + (game.robot.ice.activeSelf ? "on" : "off"));
    }

    static string Letter(string who, Word word)
    {
        // The skin is the material name of the first MeshRenderer found among the word's children.
        return who + " z=" + F(word.transform.position.z) + " letter=" + word.CurWordType + " skin=" + word.GetComponentInChildren<MeshRenderer>().sharedMaterial.name;
    }

    /// <summary>Siblings that look alike (the letter buttons) share one line.</summary>
    static void Walk(Transform t, string path)
    {
        // Active siblings next to each other with the same description share one line. For
        // example, b1, b2 and b3, all plain buttons, print as "  b1 b2 b3: button".
        var names = new List<string>();
        string last = null;
        foreach (Transform child in t)
        {
            if (!child.gameObject.activeSelf) continue;
            string d = Describe(child.gameObject);
            // A change of description, or a child that has children, ends the group built so far.
            if (d != last || child.childCount > 0) Flush(names, last);
            // Children with no description are left out, but they still break a run, because last
            // becomes empty.
            if (d.Length > 0) names.Add(path + child.name);
            last = d;
            // A child with children is printed on its own line, and then its subtree follows under
            // a path prefix such as "Panel/".
            if (child.childCount > 0) { Flush(names, last); Walk(child, path + child.name + "/"); }
        }
        // Prints whatever group is left after the last child.
        Flush(names, last);
    }

    static void Flush(List<string> names, string description)
    {
        if (names.Count > 0) Console.WriteLine("  " + string.Join(" ", names) + ":" + description);
        names.Clear();
    }

    static string Describe(GameObject go)
    {
        var parts = new List<string>();
        var button = go.GetComponent<Button>();
        if (button != null) parts.Add(button.interactable ? "button" : "button (disabled)");
        var text = go.GetComponent<Text>();
        if (text != null) parts.Add("text \"" + text.text + "\"");
        var image = go.GetComponent<Image>();
        if (image != null)
        {
            string s = "image " + (image.sprite == null ? "none" : image.sprite.name);
            // Fill and alpha are shown only below 1. "tinted" means the red channel is below 1
            // while the image is still visible.
            if (image.fillAmount < 1) s += " fill=" + F(image.fillAmount);
            if (image.color.a < 1) s += " alpha=" + F(image.color.a);
            if (image.color.r < 1 && image.color.a > 0) s += " tinted";
            parts.Add(s);
        }
        // Every object described must carry a RectTransform. The cast throws InvalidCastException
        // on a plain Transform.
        var rect = (RectTransform)go.transform;
        if (image != null && rect.anchoredPosition.x != 0) parts.Add("x=" + F(rect.anchoredPosition.x));
        var animator = go.GetComponent<Animator>();
        // m_State is read through the internals opened to the host.
        if (animator != null) parts.Add("animator " + (animator.m_State ?? "none"));
        var renderer = go.GetComponent<Renderer>();
        if (renderer != null && renderer.sharedMaterial != null) parts.Add("renderer " + renderer.sharedMaterial.name);
        var group = go.GetComponent<CanvasGroup>();
        if (group != null && group.alpha < 1) parts.Add("alpha=" + F(group.alpha));
        // The leading space lets the result follow a window name or a colon directly.
        return parts.Count == 0 ? "" : " " + string.Join(", ", parts);
    }
}
