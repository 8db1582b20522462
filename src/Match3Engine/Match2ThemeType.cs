namespace Match3Engine
{
    /// <summary>
    /// Level themes the escape key treats apart. The game ships no fairytale levels, so no
    /// Match2Type is Fairytale and every level gets the usual handling.
    /// </summary>
    public static class Match2ThemeType
    {
        public const Match2Type Fairytale = (Match2Type)(-2);
    }
}
