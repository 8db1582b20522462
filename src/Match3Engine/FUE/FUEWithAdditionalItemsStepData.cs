/*
 * Step data that adds icon prefabs cloned into the popup, item prefabs cloned near the target
 * slot, and per-item offsets matched to items by index.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Match3Engine.FUE
{
    [System.Serializable]
    public abstract class FUEWithAdditionalItemsStepData : FUEBaseStepData
    {
        public List<GameObject> popupAdditionalIcons;
        public List<AdditionalItem> additionalItems = new List<AdditionalItem>();
        public List<Vector2> additionalItemsOffset = new List<Vector2>();
    }
}
