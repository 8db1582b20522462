/*
 * Holds one constant string, CHEST_LABEL, for use by chest code.
 */
namespace Chests {
    public class ChestsConstants
    {
        public const string CHEST_LABEL = "Chests.Label";
    }
}
