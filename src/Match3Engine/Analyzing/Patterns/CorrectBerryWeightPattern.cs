/*
 * Pattern that yields a copy of its stored solution whenever ChipSet contains the target chip id,
 * and null otherwise.
 */
namespace Match3Engine.Analyzing.Patterns
{
    public class CorrectBerryWeightPattern : IPattern<ISolution>
    {
        private int _targetId;
        private ISolution _solution;

        public CorrectBerryWeightPattern(int targerId, ISolution solution)
        {
            _targetId = targerId;
            _solution = solution;
        }

        public ISolution Match()
        {
            // Extra chips count here only while ChipSet has at least one extra chip registered.
            if (ChipSet.HasChip(_targetId))
            {
                return _solution.Clone();
            }

            return null;
        }

        public override string ToString()
        {
            return "CorrectBerryWeightPattern";
        }
    }
}
