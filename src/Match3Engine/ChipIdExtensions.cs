namespace Match3Engine
{
    /// <summary>
    /// Kinds of goal target ids: toys 50-55, big toys 90-95 (placed 2x2 pieces), the egg chicken
    /// 32 and sky lanterns 200-206.
    /// </summary>
    public static class ChipIdExtensions
    {
        public static bool IsToy(this int id) { return id >= 50 && id <= 55; }
        public static bool IsBigToy(this int id) { return id >= 90 && id <= 95; }
        public static bool IsChicken(this int id) { return id == 32; }
        public static bool IsSkyLantern(this int id) { return Utils.IsSkyLantern(id); }
    }
}
