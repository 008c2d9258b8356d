// Stand-in for the UniClipboard plug-in: a clipboard held in the process.
public static class UniClipboard
{
    static string text = string.Empty;
    public static void SetText(string value) { text = value ?? string.Empty; }
}
