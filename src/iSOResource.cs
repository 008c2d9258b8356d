using System;
using Newtonsoft.Json;

/// <summary>
/// Reads a [SO] collection (a keyed dictionary of records) from its JSON file in Resources.
/// </summary>
public class iSOResource
{
    public object GetObject(string path, Type type)
    {
        string text = iCDNUnityJSON.GetText(path);
        if (string.IsNullOrEmpty(text)) return null;
        return JsonConvert.DeserializeObject(text, type);
    }
}
