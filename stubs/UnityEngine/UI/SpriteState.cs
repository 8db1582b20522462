// Stand-in for UnityEngine.UI.SpriteState: the sprites a Selectable swaps to per state (kept).
namespace UnityEngine.UI
{
    [System.Serializable]
    public struct SpriteState
    {
        public Sprite highlightedSprite { get; set; }
        public Sprite pressedSprite { get; set; }
        public Sprite disabledSprite { get; set; }
    }
}
