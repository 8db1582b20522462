/*
 * Bank popup. Opening refreshes the product list, rebuilds the special-offer panels, unlocks
 * input, scrolls back to the start and pauses the main character's AI. Closing resets the IAP
 * purchase source, updates the default-location offer notification and resumes the AI.
 * RefreshOffers clears the offers container and takes the Bank-location offers. It drops any
 * without an SO or not available at the Bank, then shows at most _maxOffersAmout panels. Offer
 * elements come from each offer's SO and are kept in OfferPanels, so a returning element is
 * reinitialised rather than reparented.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Utilities;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class UIBankPopup : UIPopupWindow
{
    public ScrollRect scrollRect;
    public UIProductsContainer productsContainer;
    public RectTransform OffersContainer;
    [SerializeField]
    private int _maxOffersAmout = 1;
    [SerializeField]
    private GameObject _blockInput;
    private List<UINewBankOfferElement> OfferPanels = new List<UINewBankOfferElement>();

    public override void OpenWindow()
    {
        base.OpenWindow();
        
        productsContainer.UpdateContainer();
        
        // A failure while building offers is only logged, so input unlocking, scrolling and the AI
        // pause still happen.
        try
        {
            RefreshOffers();
        }
        catch (Exception ex)
        {
            Debug.LogException(ex);
        }

        UnlockInput();
        // After a 0.1 s wait, scrolls over 0.3 s to horizontal position 0, the left edge.
        this.After(0.1f, () =>
        {
            scrollRect.DOHorizontalNormalizedPos(0f, 0.3f);
        });
        
        LayoutRebuilder.MarkLayoutForRebuild(scrollRect.GetComponent<RectTransform>());
        MonoSingleton<GameController>.Instance.PauseMainCharacterAI(true);
    }

    public override void CloseWindow()
    {
        MonoSingleton<IapController>.Instance.ResetCurrentSource();
        MonoSingleton<GameController>.Instance.SpecialOffers.UpdateSpecialOfferNotificationOnDefaultLocation();
        MonoSingleton<GameController>.Instance.PauseMainCharacterAI(false);
        base.CloseWindow();
    }

    public void CloseWindowAction()
    {
        CloseWindow(default(PopupCallbackParameters));
    }

    public void LockInput()
    {
        _blockInput.SetActive(value: true);
    }
    public void UnlockInput()
    {
        _blockInput.SetActive(value: false);
    }

    public void RefreshOffers()
    {
        // Destroy takes effect at the end of the frame, so the old children still exist while the
        // new panels are added.
        foreach (Transform item in OffersContainer.transform)
        {
            Destroy(item.gameObject);
        }

        SpecialOffersController specialOffers = MonoSingleton<GameController>.Instance.SpecialOffers;
        SpecialOffer[] specialOffersByLocation = specialOffers.GetStoreSpecialOffersByLocation(SpecialOfferLocation.Bank);
        // A null or empty offer list hides the whole offers container.
        if(specialOffersByLocation == null || specialOffersByLocation.Length == 0)
        {
            OffersContainer.gameObject.SetActive(false);
            return;
        }
        List<SpecialOffer> specialOffers2 = specialOffersByLocation.ToList();
        OffersContainer.gameObject.SetActive(true);
        // Keeps an offer only if it has an SO and is available at the Bank.
        specialOffers2.RemoveAll(delegate(SpecialOffer offer)
        {
            SpecialOfferSO specialOfferSO = SpecialOffersController.GetSpecialOfferSO(offer);
            bool result = false;
            if (specialOfferSO != null)
            {
                result = offer.IsAvailableOnLocation(SpecialOfferLocation.Bank);
            }
            return !result;
        });
        // Example: with three offers left and _maxOffersAmout 1, only the first offer gets a
        // panel.
        for (int i = 0; i < Mathf.Min(specialOffers2.Count, _maxOffersAmout); i++)
        {
            SpecialOffer specialOffer = specialOffers2[i];
            UINewBankOfferElement offerElement = specialOffer == null ? null : GetOfferElement(specialOffer.Id, SpecialOffersController.GetSpecialOfferSO(specialOffer));
            if (offerElement != null)
            {
                if (!OfferPanels.Contains(offerElement))
                {
                    OfferPanels.Add(offerElement);
                    offerElement.transform.SetParent(OffersContainer.transform, worldPositionStays: false);
                }
                offerElement.Initialize(specialOffer, SpecialOffersController.GetSpecialOfferSO(specialOffer));
                // An element that Initialize did not mark as initialised stays in the container
                // but is hidden.
                if (!offerElement.IsInitialized)
                {
                    offerElement.gameObject.SetActive(value: false);
                }
            }
        }
    }

    private UINewBankOfferElement GetOfferElement(string key, SpecialOfferSO offerSO)
    {
        return offerSO.GetNewBankOfferElement();
    }
}
