/*
 * Base for tutorial step nodes, where each subclass supplies a coroutine to play, a condition that
 * ends the step, and its serialized step data. SetSceneBeforAction locks the field, hints and HUD
 * buttons. SetSceneDefault reverses this after destroying spawned items and hiding the popup and
 * mask. ShowPopup and ShowMask drive the shared popup window and mask controller, which a subclass
 * must assign to popup and mask before calling them. ShowAdditionalItems clones prefabs listed in
 * the step data and tracks them for teardown.
 */
using Assets.Scripts.Cutscene;
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Match3Engine.FUE
{
    [System.Serializable]
    public abstract class FUEAction : Node
    {
        public abstract IEnumerator PlayAction();

        public abstract FUECondition GetActionFinishCondition();

        public abstract FUEBaseStepData GetActionData();

        /// <summary>
        /// Both stay null until a subclass assigns them, and ShowPopup, ShowMask and HidePopup
        /// dereference them.
        /// </summary>
        protected UIFUEMaskController mask;
        protected UIMatch3FUEWindow popup;

        /// <summary>
        /// Clones made by ShowAdditionalItems, which SetSceneDefault destroys when the step ends.
        /// </summary>
        protected List<AdditionalItem> additionalItems = new List<AdditionalItem>();

        /// <summary>
        /// Blocks or restores input on the whole field by toggling each slot's Collider2D, skipping
        /// destroyed slots and slots without a collider.
        /// </summary>
        protected virtual void SetAllColliders(bool state)
        {
            for (int i = 0; i < FieldAssistant.main.allSlots.Count; i++)
            {
                var el = FieldAssistant.main.allSlots[i];
                if (!el) continue;
                var cl = el.GetComponent<Collider2D>();
                if (!cl) continue;
                cl.enabled = state;
            }
        }

        public virtual void SetSceneBeforAction()
        {
            SetAllColliders(false);
            SessionAssistant.main.showHint = false;
            HUDController.DisableButtons();
        }

        public virtual IEnumerator SetSceneDefault(float delay = 0f)
        {
            for (int i = 0; i < additionalItems.Count; i++)
            {
                if (additionalItems[i])
                    additionalItems[i].DestroyItem();
                else
                    additionalItems.Remove(additionalItems[i]);
            }

            // Popup and mask begin hiding right away, while the wait below delays giving control
            // back until they have had time to go.
            HidePopup(delay);
            HideMask(delay);

            yield return new WaitForSeconds(delay);
            SessionAssistant.main.showHint = true;
            SetAllColliders(true);
            HUDController.EnableButtons();
        }

        protected virtual void ShowPopup(Vector2 showPos, Vector2 hidePos, string textKey, List<GameObject> additionalIcons = null)
        {
            var tween = popup.tween;

            // A tween still running is killed so the new show animation starts from the position
            // set below.
            if (tween.IsAnimationPlaying())
                tween.DOKill();

            popup.OpenWindow();

            popup.textPanel.SetAsLastSibling();

            // The element starts at hidePos, and ShowElement animates toward fromPosition, so the
            // popup slides from hidePos to showPos.
            tween.TargetElement.anchoredPosition = hidePos;
            tween.fromPosition = showPos;
            tween.toPosition = hidePos;

            tween.isElementShown = false;
            tween.ShowElement();

            popup.ShowTextBox(textKey);
            popup.ShowAdditionalIcons(additionalIcons);
        }

        protected virtual void ShowMask(FUEMaskProperties data, Vector2 position, float fromOpacity = 0, float toOpacity = 1, float fromScale = 0, float toScale = 1, float duration = 1f)
        {
            mask.maskProperties = new FUEMaskProperties(data);

            // With the mask off, nothing is positioned and no tweens start.
            if (!mask.maskProperties.isOn)
                return;

            mask.maskProperties.position = position;
            mask.SetProperties();

            var color = mask.innerImage.color;
            // Opacities are divided by 1.4, so a target of 1 becomes an alpha of about 0.71, and
            // inner and outer images share one colour.
            color.a = fromOpacity / 1.4f;

            mask.innerImage.color = color;
            mask.outImage.color = color;

            if (fromOpacity != toOpacity)
                DOTween.ToAlpha(() => mask.innerImage.color, x =>
                {
                    mask.innerImage.color = x;
                    mask.outImage.color = x;
                }
                , toOpacity / 1.4f, duration);

            // A zero additionalScale means no extra scaling. Otherwise x scales the start and y
            // scales the end, so from 2 to 1 with (1.5, 1.2) becomes from 3 to 1.2.
            if (mask.maskProperties.additionalScale != Vector2.zero)
            {
                fromScale *= mask.maskProperties.additionalScale.x;
                toScale *= mask.maskProperties.additionalScale.y;
            }

            float scale = fromScale;

            // When start and end scale match, no tween runs and the mask keeps the scale copied
            // from the data.
            if (fromScale != toScale)
                DOTween.To(() => scale, x =>
                {
                    scale = x;
                    // Both axes get the same value, and SetProperties reapplies the whole mask on
                    // each tween step.
                    mask.maskProperties.scale.x = mask.maskProperties.scale.y = scale;
                    mask.SetProperties();
                }
                , toScale, duration);
        }

        protected virtual void HidePopup(float delay)
        {
            popup.tween.HideElement();
            // CloseWindow is invoked by name after the delay, so the window closes once the hide
            // tween has had time to play.
            popup.Invoke("CloseWindow", delay);
        }

        protected virtual void HideMask(float delay)
        {
        }

        /// <summary>
        /// Only data derived from FUEWithAdditionalItemsStepData spawns items. Other data, or null,
        /// leaves the tracked list as it is.
        /// </summary>
        protected virtual void ShowAdditionalItems(RectTransform root)
        {
            var data = GetActionData();

            if (data is FUEWithAdditionalItemsStepData)
            {
                var item = data as FUEWithAdditionalItemsStepData;
                additionalItems.Clear();

                if (item != null)
                    for (int i = 0; i < item.additionalItems.Count; i++)
                    {
                        var prefab = item.additionalItems[i];
                        // CreateItem clones the prefab under root as its last child and switches
                        // on the platform-specific child.
                        additionalItems.Add(prefab.CreateItem(root));
                    }
            }
        }
    }
}
