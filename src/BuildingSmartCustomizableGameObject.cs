/*
 * Variant for customizable buildings. A request for the skin already shown is skipped unless it
 * comes from FreeCustomization. Child-item tweens still running on the transition objects are
 * completed first, so new animations start from final states. Every skin component receives
 * SetSkin with the given type, never ForceSetSkin. Components that are neither selected nor the
 * previous skin are then switched off at once, so only the outgoing skin plays its hide animation.
 * The chosen name is kept in lastSkinName for the next call.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class BuildingSmartCustomizableGameObject : BuildingSmartGameObject
{
    public string lastSkinName = string.Empty;

    public override void UpdateSkin(string skinName, BuildingTransitionType transitionType)
    {
        // The same name with None returns early, while FreeCustomization applies it again.
        if (lastSkinName == skinName && transitionType != BuildingTransitionType.FreeCustomization)
        {
            return;
        }

        for (int i = 0; i < goTransitions.Length; i++)
        {
            var go = goTransitions[i];
            if (!go) continue;
            var skinChildItem = go.GetComponent<BuildingSkinChildItem>();
            if (skinChildItem)
            {
                if (skinChildItem.tween != null && skinChildItem.tween.IsPlaying())
                {
                    // Complete jumps the tween to its end and runs its completion callback.
                    skinChildItem.tween.Complete();
                }
            }
        }
        for (int i = 0; i < buildingSkinComponents.Length; i++)
        {
            var buildingSkinComponent = buildingSkinComponents[i];
            if (buildingSkinComponent == null) continue;
            // Matching is an exact, case-sensitive comparison with the component's GameObject
            // name.
            var state = skinName.Equals(buildingSkinComponent.name);
            buildingSkinComponent.SetSkin(state, transitionType);
            if (state)
            {
                var buildingSkinGameObject = buildingSkinComponent.GetComponent<BuildingSkinGameObject>();
                if (buildingSkinGameObject != null)
                {
                    buildingSkinGameObject.UpdateByState(Parent.CurrentState);
                }
            }
            else if (buildingSkinComponent.name != lastSkinName)
            {
                // This hides parts right after their SetSkin call, cutting short any animation it
                // started.
                buildingSkinComponent.gameObject.SetActive(state);
            }
        }
        if (transitionType != BuildingTransitionType.None)
        {
            AnimateBuildingTransition(transitionType, Parent.CurrentState, skinName);
        }
        if (_showIcons)
        {
            UpdateIcon();
        }

        lastSkinName = skinName;
    }

    [ContextMenu("Fill Data")]
    public override void FillData()
    {
        // Unlike the base FillData, this one does not call the base method and sets buildingName
        // itself.
        buildingName = gameObject.name;

        var skinsComponents = gameObject.GetComponentsInChildren<BuildingSkinComponent>();
        var skinsComponentsParent = new List<BuildingSkinComponent>();
        for (int i = 0; i < skinsComponents.Length; i++)
        {
            if (skinsComponents[i].gameObject.transform.parent == gameObject.transform)
            {
                skinsComponentsParent.Add(skinsComponents[i]);
            }
        }
        buildingSkinComponents = skinsComponentsParent.ToArray();

        // Transition objects are collected from all depths, while skin components come only from
        // direct children.
        var transitions = gameObject.GetComponentsInChildren<BuildingTweenTransition>();
        var transitionsParent = new List<GameObject>();
        for (int i = 0; i < transitions.Length; i++)
        {
            transitionsParent.Add(transitions[i].gameObject);
        }
        goTransitions = transitionsParent.ToArray();
    }
}
