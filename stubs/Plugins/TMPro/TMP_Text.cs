// Stand-in for TextMesh Pro's TMP_Text (TMPro): the base of the text components. The text, font, font
// material, colour gradient and visible-character count are kept for whoever reads them back; nothing
// is laid out or drawn (ForceMeshUpdate only marks the graphic dirty).
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public abstract class TMP_Text : MaskableGraphic
    {
        [SerializeField] protected string m_text = string.Empty;
        [SerializeField] protected TMP_FontAsset m_fontAsset;
        [SerializeField] protected Material m_fontMaterial;
        [SerializeField] protected TMP_ColorGradient m_fontColorGradientPreset;
        [SerializeField] protected int m_maxVisibleCharacters = 99999;

        public virtual string text
        {
            get { return m_text; }
            set { if (m_text == value) return; m_text = value ?? string.Empty; SetVerticesDirty(); }
        }

        public TMP_FontAsset font
        {
            get { return m_fontAsset; }
            set { m_fontAsset = value; SetAllDirty(); }
        }

        public virtual Material fontMaterial
        {
            get { return m_fontMaterial != null ? m_fontMaterial : m_fontAsset != null ? m_fontAsset.material : null; }
            set { m_fontMaterial = value; SetMaterialDirty(); }
        }

        public TMP_ColorGradient colorGradientPreset
        {
            get { return m_fontColorGradientPreset; }
            set { m_fontColorGradientPreset = value; SetVerticesDirty(); }
        }

        public int maxVisibleCharacters
        {
            get { return m_maxVisibleCharacters; }
            set { m_maxVisibleCharacters = value; SetVerticesDirty(); }
        }

        public void SetText(string text) { this.text = text; }

        public virtual void ForceMeshUpdate(bool ignoreActiveState = false, bool forceTextReparsing = false) { SetVerticesDirty(); }
    }
}
