// Stand-in for the UniClipboard plug-in: no other app reads the clipboard here, so the copied text goes nowhere.
public static class UniClipboard
{
    public static void SetText(string value) { }
}
