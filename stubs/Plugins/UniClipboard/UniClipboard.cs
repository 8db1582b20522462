// Stands in for the UniClipboard plug-in: the text is kept in memory (there is no system clipboard here).
public static class UniClipboard
{
    internal static string Text;

    public static void SetText(string str) { Text = str; }
}
