using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Progress bar whose fill changes texture at each marker: every marker adds a sprite part to the
/// fill image from its value's share of MaxValue, with the sprite of its index in m_PartSprites.
/// </summary>
public class UIProgressBarWithCustomTextures : UIProgressBarWithCustomParts
{
    [SerializeField] protected ComplexImage m_FillImage;
    [SerializeField] protected List<Sprite> m_PartSprites = new List<Sprite>();

    public List<ComplexImage.SpritePart> SpriteParts
    {
        get { return m_FillImage.sprites; }
    }

    public override void CreatePart(int index, int value)
    {
        base.CreatePart(index, value);
        // The share is computed as callers compute it, so they can find the part by it again.
        var fillAmount = (float)value / m_MaxValue;
        if (m_PartSprites.Count == 0 || SpriteParts.Exists(x => x.fillAmount == fillAmount))
            return;
        SpriteParts.Add(new ComplexImage.SpritePart
        {
            sprite = m_PartSprites[Mathf.Clamp(index, 0, m_PartSprites.Count - 1)],
            fillAmount = fillAmount
        });
    }

    public override void Clear()
    {
        base.Clear();
        SpriteParts.Clear();
    }
}
