/*
 * Bar booster that can be used only when Value reaches 1 and the base allows it. When its active
 * flag changes, it selects the booster and blurs the slots, or resets the booster buttons and
 * unblurs.
 */
using UnityEngine;
using UnityEngine.SceneManagement;


public class UIEnergyBarBoosterElement : UIBoosterElementBase
{

    public UIEnergyBarBoosterElement() {
    }

    public virtual void Use()
    {
      
    }
    public virtual float Value {get; set;}
    public virtual Vector3 GetCollectPoint() {
        return transform.position;
    }
    protected override bool CanUse() {
        return Value >= 1f && base.CanUse();
    }


    public override void UpdateElement() {
        base.UpdateElement();

        if(_prevActive != _active) {
            if(_active) {
                HUDController.SelectBooster(boosterType);
                HUDController.BlurSlots();
            }
            else {
                HUDController.ResetBoosterButtons();
                HUDController.UnblurSlots();
            }
        }
    }

}
