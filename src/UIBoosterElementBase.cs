using Match3Engine;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A booster button of the level HUD: it reflects whether its booster is selected, and a click
/// selects or deselects it when the booster can be used now.
/// </summary>
public class UIBoosterElementBase : MonoBehaviour
{
    public BoosterType boosterType;
    public Button boosterButton;
    public Animator animator;

    protected bool _active;
    protected bool _prevActive;

    protected virtual void Start()
    {
        if (boosterButton)
            boosterButton.onClick.AddListener(OnClick);
        UpdateElement();
    }

    protected virtual void Update()
    {
        UpdateElement();
    }

    /// <summary>
    /// Unlocked, in stock and the field waiting for a move.
    /// </summary>
    protected virtual bool CanUse()
    {
        var gc = GameController.Instance;
        return !gc.IsBoosterLocked(boosterType) && gc.GetBoosterCount(boosterType) > 0
            && SessionAssistant.HasInstance && SessionAssistant.Instance.CanIMatch();
    }

    public virtual void UpdateElement()
    {
        _prevActive = _active;
        _active = GameController.HasInstance && GameController.Instance.IsBoosterSelected(boosterType);
    }

    protected virtual void OnClick()
    {
        if (_active)
            SessionAssistant.logic.DeselectBooster(boosterType);
        else if (CanUse())
            SessionAssistant.logic.SelectBooster(boosterType);
        UpdateElement();
    }
}
