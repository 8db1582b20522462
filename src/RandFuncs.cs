/// <summary>
/// Random picks on the engine's random generator (UnityEngine.Random), so a seeded run repeats.
/// </summary>
public static class RandFuncs
{
    /// <summary>
    /// An index in [0, count).
    /// </summary>
    public static int RndRange(int count)
    {
        return UnityEngine.Random.Range(0, count);
    }

    /// <summary>
    /// An index picked with a chance proportional to its weight; negative weights count as 0.
    /// With no positive weight the pick is uniform.
    /// </summary>
    public static int Sample(float[] weights)
    {
        float total = 0f;
        foreach (float weight in weights)
            total += weight > 0f ? weight : 0f;
        if (total <= 0f)
            return RndRange(weights.Length);
        float point = UnityEngine.Random.value * total;
        for (int i = 0; i < weights.Length; i++)
        {
            float weight = weights[i] > 0f ? weights[i] : 0f;
            if (point < weight)
                return i;
            point -= weight;
        }
        // Rounding can leave the point just past the end: the last positive weight takes it.
        for (int i = weights.Length - 1; i >= 0; i--)
        {
            if (weights[i] > 0f)
                return i;
        }
        return 0;
    }
}
