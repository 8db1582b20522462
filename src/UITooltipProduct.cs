/*
 * Tooltip product view that instantiates an art prefab into container and labels the count;
 * assigning Origin first destroys any earlier art.
 */
using UnityEngine;

public class UITooltipProduct : UIBaseProduct
{
    public RectTransform container;
    private GameObject art;

    public override Products.BaseProduct Origin
    {
        get
        {
            return base.Origin;
        }
        set
        {
            if (art)
            {
                Clear();
            }
            base.Origin = value;
        }
    }

    public void SetOrigin(Products.Product node, GameObject prefab)
    {
        // Origin is set before the new art exists, so the clear inside the setter removes only the
        // previous art.
        Origin = node;
        art = Instantiate(prefab, container);
        SetText(node);
    }

    public void SetText(Products.Product node)
    {
        // Counts of 1 or less leave the label empty.
        if (node.Count > 1)
        {
            if (node.Source is Products.InfinityLivesSource)
            {
                text.text = UnlimitedLivesReward.GetLeftTime(node.Count);
            }
            else
            {
                text.text = node.Count.ToString();
            }
        }
        else
        {
            text.text = string.Empty;
        }
    }

    public void Clear()
    {
        Destroy(art);
    }
}
