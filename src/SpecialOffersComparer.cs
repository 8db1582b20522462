using System.Collections.Generic;

/// <summary>
/// Orders offers by priority, highest first; null entries (offers of another kind) go last.
/// </summary>
public class SpecialOffersComparer : IComparer<SpecialOffer>
{
    public int Compare(SpecialOffer x, SpecialOffer y)
    {
        if (x == null || y == null)
        {
            return (x == null ? 1 : 0) - (y == null ? 1 : 0);
        }
        return y.Priority.CompareTo(x.Priority);
    }
}
