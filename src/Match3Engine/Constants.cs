namespace Match3Engine
{
    /// <summary>
    /// Ids and names of the puzzle. ChipType holds both the chip ids the field stores (0-5 the
    /// colours, 6 acorn, 8 cap, 10 heart, 11 firework, 20 empty, 50-55 toys, 60-65 timer bombs,
    /// 70-73 slices, 200-206 sky lanterns) and the target ids of the level goals (stone 28,
    /// photo part 11, ...), which share one number space with the chip ids.
    /// </summary>
    public static class Constants
    {
        public enum ChipType
        {
            RandomColor = -1,
            Pumpkin = 0, Ball1 = 0,
            Barrel = 1, Ball2 = 1,
            Tomato = 2, Ball3 = 2,
            Eggplant = 3, Ball4 = 3,
            Cheeze = 4, Ball5 = 4,
            Watermelon = 5, Ball6 = 5,
            Acorn = 6, Nut = 6,
            Cap = 8, Wrench = 8, Jam = 8,
            Heart = 10,
            PhotoPart = 11,
            Empty = 20,
            Stone = 28,
            Cap_1 = 40, Cap_2 = 41, Cap_3 = 42, Capsule = 43,
            VerticalAcorn = 44, HorizontalAcorn = 45, Cross = 46, BigBomb = 47,
            Toy1 = 50, Toy_1 = 50, Toy2 = 51, Toy_2 = 51, Toy3 = 52, Toy_3 = 52,
            Toy4 = 53, Toy_4 = 53, Toy5 = 54, Toy_5 = 54, Toy6 = 55, Toy_6 = 55,
            TimerBomb1 = 60, TimerBomb2 = 61, TimerBomb3 = 62, TimerBomb4 = 63, TimerBomb5 = 64, TimerBomb6 = 65,
            Slice1 = 70, Slice_1 = 70, Slice2 = 71, Slice_2 = 71, Slice3 = 72, Slice_3 = 72, Slice4 = 73, Slice_4 = 73,
            SkyLantern1 = 200, SkyLanterns_0 = 200, SkyLantern2 = 201, SkyLanterns_1 = 201,
            SkyLantern3 = 202, SkyLanterns_2 = 202, SkyLantern4 = 203, SkyLanterns_3 = 203,
            SkyLantern5 = 204, SkyLanterns_4 = 204, SkyLantern6 = 205, SkyLanterns_5 = 205,
            SkyLantern7 = 206, SkyLanterns_All = 206
        }

        /// <summary>
        /// The plain colours a creator can place; RandomColor lets the level pick one.
        /// </summary>
        public enum SimpleChipType
        {
            RandomColor = -1,
            Pumpkin = 0,
            Barrel = 1,
            Tomato = 2,
            Eggplant = 3,
            Cheeze = 4,
            Watermelon = 5
        }

        /// <summary>
        /// Chips that give moves when collected.
        /// </summary>
        public enum GsChipType
        {
            Cap = 8
        }

        /// <summary>
        /// Localization keys of the colour goals, indexed by target id (12: diamonds).
        /// </summary>
        public static readonly string[] COLLECT_BERRY_LOC =
        {
            "CollectBerry0", "CollectBerry1", "CollectBerry2", "CollectBerry3", "CollectBerry4", "CollectBerry5",
            "CollectBerry6", "CollectBerry7", "CollectBerry8", "CollectBerry9", "CollectBerry10", "CollectBerry11",
            "CollectDiamonds"
        };

        /// <summary>
        /// Blast sounds by bomb radius (0 to 5).
        /// </summary>
        public static readonly string[] BombCrushSounds = { "BombCrush0", "BombCrush1", "BombCrush2", "BombCrush3", "BombCrush4", "BombCrush5" };

        public const string PLAYER_PREFS_MUTE_SOUND_M3 = "PlayerPrefs.MuteSound";
        public const string PLAYER_PREFS_MUTE_MUSIC_M3 = "PlayerPrefs.MuteMusic";

        public static readonly string[] CoinsAddSounds = { "CoinsAdd0", "CoinsAdd1", "CoinsAdd2" };
    }
}
