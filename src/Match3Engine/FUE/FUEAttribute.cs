/*
 * Holds three string constants: Condition, Action and Analytics.
 */
namespace Match3Engine.FUE
{
    public class FUEAttribute
    {
        public const string CONDITION = "Condition";
        public const string ACTION = "Action";
        public const string ANALYTICS = "Analytics";
    }
}
