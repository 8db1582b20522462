/*
 * Tracks the construction state and current skin of one quest-linked building, and pushes the
 * chosen skin to an attached game object. ReadXml sorts skin elements into a default skin,
 * progress skins and customization options, and the current state decides which group
 * GetCurrentBuildingSkin searches before it falls back to the default. Every state change goes
 * through SetState, which raises OnChangeState only when the state actually differs. The skin
 * dictionaries stay null until ReadXml creates them, unless they are assigned from outside.
 * Customization purchases spend coins and save storage.
 */
using System;
using System.Collections.Generic;
using RanchoBlastAnalytics;
using UnityEngine;
using Assets.Scripts.Quests;
using Assets.Scripts.Core;
using System.Xml;
using System.Linq;

//Link between quest step and gameobject
public class Building
{
    public enum State
    {
        Default,
        Progress,
        Building,
        WaitingForButton,
        Built,
        Customizeable
    }

    /// <summary>
    /// Receives the new state after each real change, and never when SetState is given the state
    /// already held.
    /// </summary>
    public Action<State> OnChangeState = null;
    public string buildingName;
    public BuildingGameObject Object;

    public Dictionary<string, BuildingSkinOption> SkinOptions;
    public Dictionary<string, BuildingSkinOption> SkinProgress;
    public BuildingSkinOption DefaultSkin;

    public Quest Parent;

    private State _currentState = State.Default;
    private string _currentSkin;
    private bool _customizing;

    public bool Customizing
    {
        get { return _customizing; }
    }

    public State CurrentState
    {
        get
        {
            return _currentState;
        }
    }

    /// <summary>
    /// Holds the name CurrentSkin had before its last assignment, which ChangeToLastSkin restores.
    /// </summary>
    protected string LastSkin { get; set; }

    public string CurrentSkin
    {
        get
        {
            return _currentSkin;
        }
        set
        {
            // Every assignment shifts LastSkin, even a repeat: setting "a" and then "a" again
            // leaves LastSkin as "a", and the name before it is lost.
            LastSkin    = _currentSkin;
            _currentSkin = value;
        }
    }

    public void FinishChangeSkin()
    {
        _customizing = false;
    }

    private void SetState(State state)
    {
        if (_currentState != state)
        {
            _currentState = state;
            if (OnChangeState != null) OnChangeState(_currentState);
        }
    }

    public void SetInitialState(State state)
    {
        SetState(state);
    }

    /// <summary>
    /// Names without a progress skin are ignored, so the state and skin stay as they were.
    /// </summary>
    public void StepProgress(string name)
    {
        if (SkinProgress.ContainsKey(name))
        {
            SetState(State.Progress);
            ChangeProgressSkin(name);
        }
    }

    /// <summary>
    /// In WaitingForButton the skin lookup tries progress skins and then options, so the object is
    /// redrawn with whatever CurrentSkin names and the camera is aimed at it.
    /// </summary>
    public void BuildTimerTimeout(bool timerSkipped = false)
    {
        SetState(State.WaitingForButton);

        UpdateGameObjectCurrentSkin(BuildingTransitionType.Progress);

        if (Object != null)
            Object.AimCamera();
    }

    public void StartTimedBuild(Quest parent)
    {
        Parent = parent;
        SetState(State.Building);
    }

    /// <summary>
    /// Ends as Customizeable when the current skin is a customization option, and as Built
    /// otherwise. CurrentSkin must not be null, since Dictionary.ContainsKey throws on a null key.
    /// </summary>
    public void FinishTimedBuild()
    {
        if (SkinOptions.ContainsKey(CurrentSkin))
            SetState(State.Customizeable);
        else
            SetState(State.Built);
    }

    public void Build()
    {
        SetState(State.Built);
    }

    public void MakeCustomizeable()
    {
        SetState(State.Customizeable);
    }

    public BuildingSkinOption GetDefaultCustomizeSkin()
    {
        return SkinOptions.First().Value;
    }

    public void SetDefaultState()
    {
        SetState(State.Default);
    }

    public void SetInitialSkin(string skinName)
    {
        CurrentSkin = skinName;
    }
     
    public void ChangeProgressSkin(string skinName)
    {
        if (SkinProgress.ContainsKey(skinName))
        {
            CurrentSkin = skinName;
            UpdateGameObjectCurrentSkin(BuildingTransitionType.Progress);
        }
    }
    /// <summary>
    /// Switches to Customizeable before the swap, so the redraw looks the name up among the
    /// options. A LastSkin that is not an option leaves everything except the state unchanged.
    /// </summary>
    public void ChangeToLastSkin()
    {
        MakeCustomizeable();
        ChangeCustomizeSkin(LastSkin, BuildingTransitionType.None);
    }

    /// <summary>
    /// Only names in SkinOptions are applied, but the redraw still resolves through the state, so
    /// in Built an option with no matching progress skin draws DefaultSkin.
    /// </summary>
    public void ChangeCustomizeSkin(string skinName, BuildingTransitionType transitionType = BuildingTransitionType.None)
    {
        if (SkinOptions.ContainsKey(skinName))
        {
            CurrentSkin = skinName;
            UpdateGameObjectCurrentSkin(transitionType);
        }
    }

    public void SetPurchased(string skinName)
    {
        if (skinName != null && SkinOptions.ContainsKey(skinName))
        {
            SkinOptions[skinName].Purchased = true;
        }
    }

    /// <summary>
    /// Picks the lookup by state: Progress and Built use progress skins, Customizeable uses
    /// options, and Building and WaitingForButton try progress skins first and then options.
    /// Anything unmatched, including the Default state, returns DefaultSkin.
    /// </summary>
    public BuildingSkinOption GetCurrentBuildingSkin()
    {
        switch (CurrentState)
        {
            case State.Progress:
            case State.Built:
                if (SkinProgress.ContainsKey(CurrentSkin))
                    return SkinProgress[CurrentSkin];
                break;
            case State.Customizeable:
                if (SkinOptions.ContainsKey(CurrentSkin))
                    return SkinOptions[CurrentSkin];
                break;
            case State.Building:
            case State.WaitingForButton:
                if (SkinProgress.ContainsKey(CurrentSkin))
                    return SkinProgress[CurrentSkin];

                if (SkinOptions.ContainsKey(CurrentSkin))
                    return SkinOptions[CurrentSkin];
                break;
        }

        return DefaultSkin;
    }

    /// <summary>
    /// Outside Customizeable this does nothing. Otherwise the option is marked purchased, applied
    /// with the FreeCustomization transition and saved.
    /// </summary>
    public void GetFreeCustomization(BuildingSkinOption skinOption)
    {
        if (!IsCustomizable())
            return;

        skinOption.Purchased = true;
        ChangeCustomizeSkin(skinOption.Name, BuildingTransitionType.FreeCustomization);
        StorageController.Instance.SaveAll();
    }

    /// <summary>
    /// Coins are spent before anything is marked, so a failed spend leaves the option unpurchased.
    /// A successful spend marks the option and saves but does not apply the skin;
    /// TryUpdateCustomization does that.
    /// </summary>
    public bool BuyCustomiazation(BuildingSkinOption skinOption)
    {
        if (!IsCustomizable())
            return false;

        string source = RanchoBlastAnalyticsController.GetBuildingCustomizedString(skinOption, this);
        if (
            !GameController.Instance.TrySpendCoins(
                skinOption.Price, PurchaseCategory.Buildings, source))
            return false;

        Achievements.Instance.TrackSetCustomLocObject(1);
        skinOption.Purchased = true;
        StorageController.Instance.SaveAll();

        return true;
    }

    /// <summary>
    /// Applies only an option that is already purchased, with no transition, and then saves.
    /// </summary>
    public bool TryUpdateCustomization(BuildingSkinOption skinOption)
    {
        if (!IsCustomizable())
            return false;
        if (!skinOption.Purchased)
            return false;

        ChangeCustomizeSkin(skinOption.Name);
        StorageController.Instance.SaveAll();
        return true;
    }

    public bool IsDefaultState()
    {
        return CurrentState == State.Default;
    }

    public bool IsBuilt()
    {
        return CurrentState == State.Built || CurrentState == State.Customizeable;
    }

    /// <summary>
    /// Links the object and this building both ways and redraws at once. The parameter o must not
    /// be null, because its Parent is set.
    /// </summary>
    public void SetGameObject(BuildingGameObject o)
    {
        Object = o;
        o.Parent = this;
        UpdateGameObjectCurrentSkin();
    }

    public bool IsCustomizable()
    {
        return CurrentState == State.Customizeable;
    }

    public bool IsBuilded()
    {
        return CurrentState == State.Built;
    }

    public void StartBuildingCustomize()
    {
        if (IsCustomizable())
        {
            _customizing = true;
            UIMainController.Instance.GetWindow<UIGameWindow>(UIWindowType.GameUI.ToString()).OpenCustomizeBuildingWindow(this, x => { }, false);
        }
    }

    /// <summary>
    /// In Building the click opens the speed-up popup for the parent quest, and in WaitingForButton
    /// it completes that quest. Every other state ignores the click, and both actions need Parent
    /// to be set.
    /// </summary>
    public void OnBuildingClick()
    {
        switch (CurrentState)
        {
            case State.Building:
                // Open speed up popup
                if (Parent != null)
                {
                    var speedUpPopup = UIMainController.Instance.GetWindow<UISpeedUpPopup>(UIPopupType.SpeedUpPopup.ToString());
                    speedUpPopup.OpenPopup(x => { }, Parent);
                }
                break;
            case State.WaitingForButton:
                if (Parent != null) Parent.Complete();
                break;
        }    
    }

    /// <summary>
    /// The chosen skin must be non-null, so DefaultSkin has to be set whenever no group matches.
    /// </summary>
    public void UpdateGameObjectCurrentSkin(BuildingTransitionType transitionType = BuildingTransitionType.None)
    {
        UpdateGameObjectSkin(GetCurrentBuildingSkin().Name, transitionType);
    }

    public void UpdateGameObjectSkin(string skinName, BuildingTransitionType transitionType = BuildingTransitionType.None)
    {
        if (Object != null && !string.IsNullOrEmpty(skinName))
        {
            Object.UpdateSkin(skinName, transitionType);
        }        
    }

    /// <summary>
    /// Empties or creates both dictionaries, then reads every following skin element in document
    /// order. Each call replaces the previous skins, and every purchase flag starts false.
    /// </summary>
    public bool ReadXml(XmlReader reader)
    {
        if (SkinOptions == null)
        {
            SkinOptions = new Dictionary<string, BuildingSkinOption>();
        }
        else
        {
            SkinOptions.Clear();
        }

        if (SkinProgress == null)
        {
            SkinProgress = new Dictionary<string, BuildingSkinOption>();
        }
        else
        {
            SkinProgress.Clear();
        }

        reader.MoveToContent();
        while (reader.ReadToFollowing("skin"))
        {
            string type = reader.GetAttribute("type");
            // A missing price gives 0, because Convert.ToInt32 returns 0 for null, while a
            // non-numeric price throws FormatException. BuildingId copies buildingName as it is at
            // this point.
            var skin    = new BuildingSkinOption
            {
                BuildingId  = buildingName,
                Name        = reader.GetAttribute("name"),
                Price       = Convert.ToInt32(reader.GetAttribute("price")),
                UISprite    = reader.GetAttribute("uisprite"),
                Purchased   = false
            };

            // "final", an unknown type and a missing type all fall through to SkinOptions, while
            // "default" and "progress" skip that add by using continue. A repeated name in one
            // dictionary makes Add throw, and a later default replaces an earlier one.
            switch (type)
            {
                case "final":
                    break;
                case "default":
                    DefaultSkin = skin;
                    continue;
                case "progress":
                    SkinProgress.Add(skin.Name, skin);
                    continue;
            }

            SkinOptions.Add(skin.Name, skin);
        }

        // Throws if the XML had no default skin, which is the current skin until a save or a
        // quest sets another.
        CurrentSkin = DefaultSkin.Name;
        UpdateGameObjectSkin(DefaultSkin.Name, BuildingTransitionType.None);
        return true;
    }

    private void OnBuildingChange(State oldState, string oldSkin, State newState, string newSkin)
    {
        if (ResourceManager.GetGeneralSettings().DebugMode)
            Debug.Log(string.Format("{0} {1} {2} {3}", oldState, oldSkin, newState, newSkin));
    }
}
