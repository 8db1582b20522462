/*
 * Retry window shown after a failed level. Opening it refreshes the booster elements and shows
 * either the default description with the ads button or the unlimited-lives description. Update
 * keeps that choice and the lives countdown current each frame. Retry reloads the level when a
 * heart or unlimited lives is available, the ads button reloads with no check, and close quits the
 * level. Booster buttons toggle owned boosters or open a buy popup, whose callback buys and
 * selects the booster or opens the bank.
 */
using System;
using EventBus;
using Match3Engine;
using UnityEngine;
using Random = UnityEngine.Random;

public class UITryLevelAgainWindow : UIBaseWindow
{
    public TMPro.TMP_Text           LevelNum;
    public System.Collections.Generic.List<UIBoosterElementBase> boosterElements;
    public GameObject               DefaultDescription;
    public GameObject               InfinityLivesDescription;
    public TMPro.TMP_Text               UnlimitedLivesTimer;
    public GameObject               AdsButton;
    public bool                     buttonRetryIsCliked;
    public override void OpenWindow()
    {
        base.OpenWindow();
        UpdateBoosters();
        
        DefaultDescription.SetActive(!MonoSingleton<GameController>.Instance.IsUnlimitedLivesActive);
        InfinityLivesDescription.SetActive(MonoSingleton<GameController>.Instance.IsUnlimitedLivesActive);
        AdsButton.SetActive(!MonoSingleton<GameController>.Instance.IsUnlimitedLivesActive);

        // Reset on every open, so the retry button acts once per showing.
        buttonRetryIsCliked = false;
        
        if(MonoSingleton<GameController>.Instance.IsUnlimitedLivesActive)
        {
            HUDController.ShowAlice(false);
        }
    }

    public override void CloseWindow()
    {
        base.CloseWindow();
     
    }

    private void Update()
    {
        if(MonoSingleton<GameController>.Instance.IsUnlimitedLivesActive)
        {
            // Switches the descriptions over if unlimited lives became active while the window was
            // open.
            if(DefaultDescription.activeSelf)
            {
                DefaultDescription.SetActive(false);
                InfinityLivesDescription.SetActive(true);
                AdsButton.SetActive(false);
            }

            int remainSeconds = MonoSingleton<GameController>.Instance.UnlimitedLivesTimeLeft;
            // Example: 3725 seconds is 1 h 2 min 5 s and shows "01:02:05". 125 seconds has zero
            // hours and shows "02:05".
            TimeSpan t = new TimeSpan(0, 0, remainSeconds);

            int hours = (int)Math.Floor(t.TotalHours);
            if(hours > 0)
            {
                UnlimitedLivesTimer.text = $"{hours:00}:{t.Minutes:00}:{t.Seconds:00}";
            }
            else
            {
                UnlimitedLivesTimer.text = $"{t.Minutes:00}:{t.Seconds:00}";
            }
        }
        else
        {
            if(InfinityLivesDescription.activeSelf)
            {
                // Once unlimited lives end, only the timer text is cleared. The descriptions are
                // left as they are.
                UnlimitedLivesTimer.text = string.Empty;
            }
        }
    }

    public override void TryCloseWindowByEscapeButton()
    {
        ButtonCloseAction();
    }
    
    public void SetData(int levelNum)
    {
        int level;
        // With a custom temporary level set, the shown number comes from GetCurrentLevelNum(1)
        // instead of levelNum.
        if (GameController.HasInstance && GameController.Instance.CustomTempLevel.HasValue)
        {
            level = LevelLoadController.GetCurrentLevelNum(1);
        }
        else
        {
            level = LevelLoadController.GetCurrentLevelNum(levelNum);
        }
        
        LevelNum.text = string.Format( Language.Get("PopupTitle.Level", "Match3"), level);
    }

    public void ButtonAdvertisementAction()
    {
        // Reloads the level without the heart check that ButtonRetryAction makes.
        int matchType = MonoSingleton<GameController>.Instance.GetMatch3Level();
        
        LevelLoadController.LoadLevel(matchType);
        MonoSingleton<FieldCamera>.Instance.ShowField();
        HUDController.HideAlice();
        HUDController.HideAlice(false);
        HUDController.HideInventory();
        HUDController.ShowHUD();
        CloseWindow();
    }

    public void ButtonRetryAction()
    {
        if(buttonRetryIsCliked)
        {
            return;
        }
        
        // Needs at least one heart, or unlimited lives.
        if(MonoSingleton<GameController>.Instance.GetHearts() >= 1 || MonoSingleton<GameController>.Instance.IsUnlimitedLivesActive)
        {
            int matchType = MonoSingleton<GameController>.Instance.GetMatch3Level();
        
            LevelLoadController.LoadLevel(matchType);
            MonoSingleton<FieldCamera>.Instance.ShowField();
            HUDController.HideAlice();
            HUDController.HideAlice(false);
            HUDController.HideInventory();
            HUDController.ShowHUD();
            CloseWindow();
        }

        // Set even when no level was loaded, so later presses are ignored until OpenWindow resets
        // the flag.
        buttonRetryIsCliked = true;
    }

    public void ButtonCloseAction()
    {
        // Acts only while the window is fully shown, so escape presses or taps in any other state
        // do nothing.
        if(CurrentState != WindowState.Showed) return;

        GameController.Instance.QuitMatch3Level();
        CloseWindow();
    }
    
    public void BuyBoostA()
    {
        OnBoosterButtonClick(BoosterType.Bomb_line);
    }

    public void BuyBoostB()
    {
        OnBoosterButtonClick(BoosterType.Bomb_Cross);
    }
    
    public void BuyBoostC()
    {
        OnBoosterButtonClick(BoosterType.Tornado);
    }
    
    public void OnBoosterButtonClick(BoosterType type) 
    {
        if(!GameController.HasInstance) return;
        if(GameController.Instance.IsBoosterLocked(type))
        {
            return;
        }

        // With none owned, the buy popup opens at the current price. The purchase itself happens
        // in ProcessBuyPopupCallback.
        if(GameController.Instance.GetBoosterCount(type) == 0) 
        {
            int price = GameController.Instance.GetBoosterPrice(type);
            UIMainController.Instance.GetWindow<UIBuyBoosterWindow>("BuyBooster").SetData(type, price).OpenPopup
            (
                par => ProcessBuyPopupCallback(type, par)
            );
        }
        else
        {
            // An owned booster toggles: a selected one is deselected, any other is selected.
            if(GameController.Instance.IsBoosterSelected(type))
            {
                GameController.Instance.DeselectBooster(type);
            }
            else
            {
                GameController.Instance.SelectBooster(type);
            }

            UpdateBoosters();
        }
    }

    private void UpdateBoosters() 
    {
        if(GameController.HasInstance)
        {
            foreach(var booster in boosterElements) 
            {
                booster.UpdateElement();
            }
        }
    }

    private void ProcessBuyPopupCallback(BoosterType booster, PopupCallbackParameters par)
    {
        if(!GameController.HasInstance) return;

        // Only an accepted popup buys anything. Every other result just refreshes the booster
        // elements.
        if(par.CallbackType == PopupCallbackType.Accepted)
        {
            switch(booster)
            {
                case BoosterType.Bomb_line:
                case BoosterType.Bomb_Cross:
                case BoosterType.Tornado:
                    // If the purchase fails, the booster is tracked as the purchase source and the
                    // bank popup opens instead.
                    if(GameController.Instance.TryBuyBooster(booster))
                    {
                        GameController.Instance.SelectBooster(booster);
                    }
                    else
                    {
                        IapController.Instance.TrackCurrentSource(IAPSource.PrelevelBooster, booster.ToString());
                        UIMainController.Instance.GetWindow<UIBankPopup>("BankPopup").OpenPopup(x => { });
                    }
                break;
            }
        }

        UpdateBoosters();
    }
}
