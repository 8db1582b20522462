/*
 * Cutscene icon choices, plus a three-way Greater, Equal or Less comparison.
 */
namespace Assets.Scripts.Cutscene
{
    public enum Icon
    {
        none,
        house,
        meat,
        warning,
    }

    public enum CompareType
    {
        Greater,
        Equal,
        Less,
    }
}
