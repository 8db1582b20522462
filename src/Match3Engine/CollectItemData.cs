using UnityEngine;

namespace Match3Engine
{
    /// <summary>
    /// What is handed to the level logic when something is collected: the target id, the object
    /// that flies to the goal (or prefabName of one to make), where it starts and how it flies.
    /// </summary>
    public class CollectItemData
    {
        public int id;
        public Transform item;
        public Chip chip;
        public string prefabName;
        public Vector3? bornPos;
        public Vector3 punchDir;
        public Vector3? startScale;
        public float upScale = 1f;
        public bool canFlyChip = true;
        public bool copyItemLocalScale = true;
        public bool simple;
        public SpriteRenderer concreteSpriteRenderer;
        public TweenSet customTweenSet;
    }
}
