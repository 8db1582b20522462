/*
 * Shows the skin component whose GameObject name equals skinName and hides all the others. A
 * transition type other than None goes through the animating SetSkin, and None uses ForceSetSkin.
 * The selected component's BuildingSkinGameObject, if any, is updated to Parent.CurrentState, and
 * icons are refreshed when _showIcons is set. FillData collects only skin components on direct
 * children.
 */
using System.Collections.Generic;
using UnityEngine;

public class BuildingSmartGameObject : BuildingGameObject
{
    public BuildingSkinComponent[] buildingSkinComponents;

    public override void UpdateSkin(string skinName, BuildingTransitionType transitionType)
    {
        foreach (var buildingSkinComponent in buildingSkinComponents)
        {
            if (buildingSkinComponent == null) continue;

            // The comparison is exact and case-sensitive; a name with no match hides every
            // component, and several components with the same name are all shown.
            var state = skinName.Equals(buildingSkinComponent.name);
            if (transitionType != BuildingTransitionType.None)
            {
                buildingSkinComponent.SetSkin(state, transitionType);
            }
            else
            {
                buildingSkinComponent.ForceSetSkin(state);
            }
            if (state)
            {
                var buildingSkinGameObject = buildingSkinComponent.GetComponent<BuildingSkinGameObject>();
                if (buildingSkinGameObject != null)
                {
                    buildingSkinGameObject.UpdateByState(Parent.CurrentState);
                }
            }
        }
        if (transitionType != BuildingTransitionType.None)
        {
            // Runs after every component has received its new state.
            AnimateBuildingTransition(transitionType, Parent.CurrentState, skinName);
        }
        if (_showIcons)
        {
            UpdateIcon();
        }
    }

    [ContextMenu("Fill Data")]
    public override void FillData()
    {
        base.FillData();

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
    }
}
