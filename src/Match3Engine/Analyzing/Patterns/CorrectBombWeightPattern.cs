/*
 * Pattern used for the bomb target ids. It takes the lightest simple chip by weight, and when that
 * chip is over 5% of the summed weight it returns a command multiplying its weight by 0.75.
 */
using System.Linq;
using Match3Engine.Analyzing.Commands;

namespace Match3Engine.Analyzing.Patterns
{
    public class CorrectBombWeightPattern : IPattern<ISolution>
    {
        public CorrectBombWeightPattern()
        {
        }

        public ISolution Match()
        {
            var weightList = ChipSet.GetColorWeightlist();

            if (0 < weightList.Count)
            {
                weightList.Sort((a, b) =>
                    a.Value.CompareTo(b.Value)
                );

                float sum = weightList.Sum(x => x.Value);
                var curr = weightList[0];
                // Example: weights 50 and 950 give 50/1000 = 0.05, which is not above the
                // threshold, so no solution is returned.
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
            return "CorrectBombWeightPattern";
        }
    }
}
