/*
 * Solution command that scales one chip's spawn weight in ChipSet by a fixed factor and logs the
 * old and new weights.
 */
using Match3Engine.Core.Command;
using UnityEngine;

namespace Match3Engine.Analyzing.Commands
{
    public class CorrectBerryWeightCommand : ISolution, ICommand
    {
        private int _berryId;
        private float _coef;

        
        public CorrectBerryWeightCommand(int berryId, float coef)
        {
            _berryId = berryId;
            _coef = coef;
        }

        public void Do()
        {
            float iPre = ChipSet.GetProbability(_berryId);
            // ChipSet stores whole-number weights, so the result is truncated: 75 × 1.5 = 112.5
            // becomes 112. GetProbability throws if the id is in neither chip list.
            float iNow = _coef * iPre;
            ChipSet.SetProbability(_berryId, iNow); 
            Debug.LogFormat("CorrectBerryWeightCommand: id - {0}, coef - {1}, {2} -> {3}", _berryId.ToString(), _coef.ToString(), iPre.ToString(), iNow.ToString());
        }

        public void Undo()
        {
        }

        /// <summary>
        /// CorrectBerryWeightPattern returns a clone on each match, leaving its stored command
        /// untouched.
        /// </summary>
        public ISolution Clone()
        {
            return new CorrectBerryWeightCommand(_berryId, _coef);
        }
    }
}
