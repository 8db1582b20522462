namespace Match3Engine
{
    /// <summary>
    /// Level scripts the HUD treats apart. The game ships no bubble-shooter levels, so no
    /// Match2Type is BubbleShooter and every level gets the usual handling.
    /// </summary>
    public static class Match2LevelScripts
    {
        public const Match2Type BubbleShooter = (Match2Type)(-1);
    }
}
