/*
 * Step data base keeping screen-space positions; GetPositions converts each through
 * FieldCamera.ScreenToWorldPoint into a new list on every call, leaving the stored positions as
 * they are.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Match3Engine.FUE
{
    public abstract class FUESearchStepData : FUEWithAdditionalItemsStepData
    {
        protected List<Vector2> positions = new List<Vector2>();

        public virtual List<Vector2> GetPositions()
        {
            var result = new List<Vector2>();
            for (var i = 0; i < positions.Count; i++)
            {
                var worldPoint = FieldCamera.ScreenToWorldPoint(positions[i]);
                result.Add(worldPoint);
            }

            return result;
        }
    }
}
