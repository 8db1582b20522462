namespace OfferSegments
{
    /// <summary>
    /// One min/max pair of a segment; a bound of zero or less is off, so (0, 0) lets everything in.
    /// </summary>
    public struct SegmentRange
    {
        public readonly int Min;
        public readonly int Max;

        public SegmentRange(int min, int max)
        {
            Min = min;
            Max = max;
        }

        public bool Contains(float value)
        {
            return (Min <= 0 || value >= Min) && (Max <= 0 || value <= Max);
        }
    }
}
