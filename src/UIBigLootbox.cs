/*
 * Shows the products won from a lootbox as cards placed into fixed slots, then plays the reveal
 * animation. Open rebuilds all cards from scratch, and duplicated products also get a badge with
 * their coin compensation.
 */
using System.Collections.Generic;
using UnityEngine;
using Lootbox;

public class UIBigLootbox : MonoBehaviour
{
    [SerializeField] Animator spawnAnimator;
    [SerializeField] Animator hideCardsAnimator;
    [SerializeField] GameObject doublesCompensation;

    [SerializeField]
    List<RectTransform> insertProductRect;
    [SerializeField]
    TMPro.TMP_Text textPrefab;

    /// <summary>
    /// Holds the cards spawned by the last Open call, which the next call destroys so cards never
    /// pile up across openings.
    /// </summary>
    private List<UIBaseProduct> productsGOs = new List<UIBaseProduct>();

    public bool isOpened = false;

    public void Open(List<ProductData> productsData)
    {
        foreach(UIBaseProduct prdGo in productsGOs)
        {
            Destroy(prdGo.gameObject);
        }

        productsGOs.Clear();

        // Product i goes into slot i, so insertProductRect needs at least as many entries as
        // productsData; a product whose source has no UI leaves its slot empty but still uses up
        // the index.
        for (int i = 0; i < productsData.Count; i++)
        {
            var uiObject = productsData[i].product.Source.GetUI();
            if (uiObject != null)
            {
                var obj = Instantiate(uiObject, insertProductRect[i]);

                if (productsData[i].isDuplicated)
                {
                    MakeDouble(insertProductRect[i], productsData[i].compensation);
                }

                obj.SetTextField(textPrefab);

                obj.Origin = productsData[i].product;

                productsGOs.Add(obj);
            }
        }

        isOpened = true;
        spawnAnimator.SetBool("OnClick", true);
    }

    public void HideCards()
    {
        hideCardsAnimator.SetBool("OnClick", true);
    }

    private void MakeDouble(RectTransform rectTransform, int compensation)
    {
        GameObject duplicateCompensation = Instantiate(doublesCompensation, rectTransform.transform);
        duplicateCompensation.GetComponent<UILootboxDuplicateCompensation>().CoinsCount = compensation;
    }
}
