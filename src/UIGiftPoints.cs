/*
 * Builds the reward preview of a levels event: each child pack of the reward pack goes into the
 * root with the same index. For each product a UI prefab is instantiated under the root and linked
 * back to its product, then the root's UIControlledGrid is refreshed from its children. A final
 * pass recalculates every root's grid.
 */
using System.Collections.Generic;
using ControlledLayout;
using Products;
using UnityEngine;

public class UIGiftPoints : MonoBehaviour
{
    public List<Transform> rootPoints = new List<Transform>();
    List<UIBaseProduct> rewards = new List<UIBaseProduct>();

    public void Init(NestedProductsPackWithLevel rewardPack)
    {
        List<ProductsPackWithLevel> packs = rewardPack.ChildPacks;

        // Packs and roots are paired by index, so on a count mismatch nothing is built.
        if (packs.Count != rootPoints.Count)
        {
            return;
        }

        for (int i = 0; i < packs.Count; i++)
        {
            ProductsPackWithLevel productsPack = packs[i];
            Transform root = rootPoints[i];

            for (int j = 0; j < productsPack.Products.Count; j++)
            {
                Product product = productsPack.Products[j];
                UIBaseProduct productPrefab = Instantiate(product.Source.GetUI(), root);
                productPrefab.Origin = product;
                rewards.Add(productPrefab);
            }

            UIControlledGrid layout = root.GetComponent<UIControlledGrid>();

            if (layout)
            {
                // Re-reads the children so the newly instantiated products are included before
                // layout.
                layout.GetChilds();
                layout.CalculateLayout();
            }
        }

        CalculateLayout();
    }

    void CalculateLayout()
    {
        for (int i = 0; i < rootPoints.Count; i++)
        {
            Transform root = rootPoints[i];
            UIControlledGrid layout = root.GetComponent<UIControlledGrid>();

            if (layout)
            {
                layout.CalculateLayout();
            }
        }
    }
}
