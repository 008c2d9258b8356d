using System;
using System.IO;
using UnityEngine;

/// <summary>
/// Reads and writes the game's JSON data by path. Reads take a file written by SetObject in the
/// data folder first, else the TextAsset at the same path in Resources (extension dropped).
/// </summary>
public class iCDNUnityJSON
{
    public static string GetText(string path)
    {
        string saved = Path.Combine(Application.persistentDataPath, path);
        if (File.Exists(saved)) return File.ReadAllText(saved);
        TextAsset asset = Resources.Load<TextAsset>(StripExtension(path));
        return asset != null ? asset.text : null;
    }

    public static string StripExtension(string path)
    {
        int dot = path.LastIndexOf('.');
        return (dot > path.LastIndexOf('/')) ? path.Substring(0, dot) : path;
    }

    public object GetObject(string path, Type type)
    {
        string text = GetText(path);
        if (string.IsNullOrEmpty(text)) return null;
        return JsonUtility.FromJson(text, type);
    }

    public void SetObject(object obj, string path, Type type)
    {
        string file = Path.Combine(Application.persistentDataPath, path);
        Directory.CreateDirectory(Path.GetDirectoryName(file));
        File.WriteAllText(file, JsonUtility.ToJson(obj, true));
    }
}
