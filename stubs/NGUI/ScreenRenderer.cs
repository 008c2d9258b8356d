// Stand-in for the screen's renderer: prints each active panel (PanelBase, PopUpBase) with the text of its active labels.
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public static class ScreenRenderer
{
    static bool IsPanel(Type t)
    {
        for (; t != null; t = t.BaseType) if (t.Name == "PanelBase" || t.Name == "PopUpBase") return true;
        return false;
    }

    static string PathOf(Transform t, Transform root)
    {
        string path = t.name;
        for (Transform p = t.parent; p != null && p != root; p = p.parent) path = p.name + "/" + path;
        return path;
    }

    static Transform PanelOf(Transform t)
    {
        for (; t != null; t = t.parent)
            foreach (MonoBehaviour mb in t.GetComponents<MonoBehaviour>()) if (mb != null && IsPanel(mb.GetType())) return t;
        return null;
    }

    public static string Render()
    {
        List<KeyValuePair<string, MonoBehaviour>> panels = new List<KeyValuePair<string, MonoBehaviour>>();
        foreach (MonoBehaviour mb in UnityEngine.Object.FindObjectsOfType<MonoBehaviour>())
            if (mb != null && mb.gameObject.activeInHierarchy && IsPanel(mb.GetType())) panels.Add(new KeyValuePair<string, MonoBehaviour>(PathOf(mb.transform, null), mb));
        panels.Sort((a, b) => string.CompareOrdinal(a.Key, b.Key));
        StringBuilder sb = new StringBuilder();
        foreach (KeyValuePair<string, MonoBehaviour> p in panels)
        {
            Transform root = p.Value.transform;
            sb.Append("[").Append(p.Key).Append("] ").Append(p.Value.GetType().Name).Append('\n');
            foreach (UILabel l in root.GetComponentsInChildren<UILabel>())
            {
                if (!l.enabled || !l.gameObject.activeInHierarchy || string.IsNullOrEmpty(l.text) || PanelOf(l.transform) != root) continue;
                string text = l.supportEncoding ? NGUIText.StripSymbols(l.text) : l.text;
                sb.Append("  ").Append(l.transform == root ? "." : PathOf(l.transform, root)).Append(": ").Append(text.Replace("\n", "\\n")).Append('\n');
            }
        }
        return sb.ToString();
    }
}
