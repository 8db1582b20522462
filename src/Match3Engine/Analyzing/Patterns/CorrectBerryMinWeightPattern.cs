/*
 * Pattern that picks the lightest simple chip. If that chip still holds more than 5% of the total
 * weight, it returns a command cutting its weight to 0.75 of its value.
 */
using System.Linq;
using Match3Engine.Analyzing.Commands;

namespace Match3Engine.Analyzing.Patterns
{
    public class CorrectBerryMinWeightPattern : IPattern<ISolution>
    {
        public CorrectBerryMinWeightPattern()
        {
        }

        public ISolution Match()
        {
            var weightList = ChipSet.GetColorWeightlist();

            if (0 < weightList.Count)
            {
                // Sorts the fresh copy from GetColorWeightlist, so ChipSet's own order is
                // untouched. Example: weights 100, 100, 100, 20 give 20/320 = 0.0625, above 0.05,
                // so 20 becomes 15.
                weightList.Sort((a, b) =>
                    a.Value.CompareTo(b.Value)
                );

                float sum = weightList.Sum(x => x.Value);
                var curr = weightList[0];
                float significance = curr.Value / sum;

                if (0.05F < significance)
                {
                    return new CorrectBerryWeightCommand(curr.Key, 0.75F);
                }
            }

            return null;
        }

        public override string ToString()
        {
            return "CorrectBerryMinWeightPattern";
        }
    }
}
