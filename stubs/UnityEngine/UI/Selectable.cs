// Stand-in for UnityEngine.UI.Selectable: the base of interactive controls; keeps interactable, the
// target graphic and the sprite swap states; interactable also needs every CanvasGroup above to
// allow it.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour
    {
        [SerializeField] private bool m_Interactable = true;
        [SerializeField] private Graphic m_TargetGraphic;
        [SerializeField] private SpriteState m_SpriteState;

        public bool interactable { get { return m_Interactable; } set { m_Interactable = value; } }
        public Graphic targetGraphic { get { return m_TargetGraphic; } set { m_TargetGraphic = value; } }
        public Image image { get { return m_TargetGraphic as Image; } set { m_TargetGraphic = value; } }
        public SpriteState spriteState { get { return m_SpriteState; } set { m_SpriteState = value; } }

        public virtual bool IsInteractable() { return m_Interactable && CanvasGroup.Allows(transform, false); }
    }
}
