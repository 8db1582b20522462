using System.Collections.Generic;
using UnityEngine;

namespace Match3Engine.FUE
{
    [System.Serializable]
    public class FUESearchByChipStepData : FUESearchStepData
    {
        public int idChip;

        /// <summary>
        /// Fills the position list with the screen positions of every chip with id idChip, then lets
        /// the base class turn them into world points. No matches gives an empty list.
        /// </summary>
        public override List<Vector2> GetPositions()
        {
            positions.Clear();
            List<Chip> chips = FieldAssistant.main.allChips.FindAll(x => x.id == idChip);

            for (int i = 0; i < chips.Count; i++)
                positions.Add(FieldCamera.WorldToScreenPoint(chips[i].transform.position));

            return base.GetPositions();
        }
    }
}
