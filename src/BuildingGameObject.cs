/*
 * Scene-side view of a Building: it switches skin child objects, plays transition animations,
 * keeps the building's status icon in the game UI and forwards pointer input to the Building.
 * Setting Parent links the view, notifies OnLinkBuilding subscribers and decides whether icons are
 * shown. UpdateSkin reads Parent.CurrentState when the matching skin has a BuildingSkinGameObject,
 * when a transition is requested or when icons are enabled, so Parent must be set before such a
 * call.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class BuildingGameObject : MonoBehaviour
{
        public Action<Building> OnLinkBuilding;

        public string buildingName;
        public GameObject[] buildingSkins;
        public Transform iconAttachPoint;
        public GameObject[] goTransitions;
        public Transform[] nearPoints;

        /// <summary>
        /// True once Parent is set on an object whose icon attach point is assigned; it gates the
        /// UpdateIcon call in UpdateSkin.
        /// </summary>
        protected bool _showIcons;
        private Building _parent;

        public Building Parent
        {
                get
                {
                        return _parent;
                }
                set
                {
                        _parent = value;
                        if (OnLinkBuilding != null)
                                OnLinkBuilding(_parent);

                        // The Transform converts to bool through Unity's object test, so a missing
                        // or destroyed attach point turns icons off.
                        _showIcons = GetIconAttachPoint();
                }
        }

        public UIBuildingIconsContainer IconsContainer
        {
                get
                {
                        // Looked up from the window registered as GameUI on every access, so no
                        // reference is kept here.
                        return UIMainController.Instance.GetWindow<UIGameWindow>("GameUI").iconsContainer;
                }
        }

        public Transform GetIconAttachPoint()
        {
                return iconAttachPoint;
        }

        public void AimCamera()
        {
                // Without an attach point there is no target position, and the method returns
                // without moving the camera.
                if (GetIconAttachPoint() == null)
                {
                        if (ResourceManager.GetGeneralSettings().DebugMode)
                                Debug.LogErrorFormat("IconAttachPoint is null in building object: {0}", buildingName);
                        return;
                }

                if (CameraController.Instance != null)
                        CameraController.Instance.MoveCameraByTargetPosition(GetIconAttachPoint().position,
                                CameraController.Instance.defaultLerpValue);
                else
                if (ResourceManager.GetGeneralSettings().DebugMode2)
                        Debug.LogError("[BuildingGameObject.AimCamera] CameraController.Instance is null!");
        }

        public void OnBuildingPress(PointerEventData e)
        {
                if (Parent != null)
                        Parent.StartBuildingCustomize();
        }

        public void OnBuildingClick(PointerEventData e)
        {
                if (Parent != null)
                        Parent.OnBuildingClick();
        }

        public virtual void UpdateSkin(string skinName, BuildingTransitionType transitionType)
        {
                // Only children whose name equals skinName are activated and every other skin is
                // deactivated, so a name matching none leaves all skins hidden; null slots are
                // skipped.
                foreach (var item in buildingSkins)
                {
                        if (item == null)
                                continue;

                        var same = skinName.Equals(item.name);
                        item.SetActive(same);

                        if (same)
                        {
                                var skinGameObject = item.GetComponent<BuildingSkinGameObject>();
                                if (skinGameObject != null)
                                {
                                        // Lets the newly active skin adjust itself to the
                                        // building's current state.
                                        skinGameObject.UpdateByState(Parent.CurrentState);
                                }
                        }
                }


                // animation
                if (transitionType != BuildingTransitionType.None)
                {
                        // The state and skin passed here are the ones just applied, so animations
                        // choose based on the new state.
                        AnimateBuildingTransition(transitionType, Parent.CurrentState, skinName);
                }


                if (_showIcons)
                        UpdateIcon();
        }

        public void UpdateIcon()
        {
                // Building and WaitingForButton each show their own icon type; any other state
                // removes the building's icon.
                switch (Parent.CurrentState)
                {
                        case Building.State.Building:
                                IconsContainer.AddBuildingIcon(Parent, BuildingIconType.BuildingState);
                                break;
                        case Building.State.WaitingForButton:
                                IconsContainer.AddBuildingIcon(Parent, BuildingIconType.WaitingForButton);
                                break;
                        default:
                                IconsContainer.RemoveBuildingIcon(Parent);
                                break;
                }
        }

        public void AnimateBuildingTransition(BuildingTransitionType transitionType, Building.State newState, string newSkin)
        {
                if (ResourceManager.GetGeneralSettings().DebugMode)
                        Debug.Log(string.Format("ANIMATE BUILDING TRANSITION {0} {1} {2} {3}", buildingName, newState, newSkin, transitionType));

                // Every BuildingTransitionAnimation on every transition object is asked, so
                // several can play for one transition, or none if ShouldPlay rejects them all.
                for (int i = 0; i < goTransitions.Length; i++)
                {
                        var animations = goTransitions[i].GetComponents<BuildingTransitionAnimation>();

                        foreach (var animation in animations)
                                if (animation.ShouldPlay(transitionType, newState, newSkin))
                                        animation.PlayAnimation();
                }
        }

        public void PlayCustomizeTweenAmimation()
        {
                for (int i = 0; i < goTransitions.Length; i++)
                {
                        // Only the first CustomizeTweenAnimation on each transition object is
                        // played; objects without one are skipped.
                        var customizeTween = goTransitions[i].GetComponent<CustomizeTweenAnimation>();
                        if (customizeTween != null)
                        {
                                customizeTween.PlayCustomizeAnimation();
                        }
                }
        }


        /// <summary>
        /// Editor context-menu helper that names the building after its GameObject and rebuilds
        /// buildingSkins.
        /// </summary>
        [ContextMenu("Fill Data")]
        public virtual void FillData()
        {
                buildingName = gameObject.name;
                // The true argument includes inactive children, so hidden skins are collected too;
                // the object's own Transform is in the result but fails the parent test below.
                var children = gameObject.GetComponentsInChildren<Transform>(true);
                List<GameObject> skins = new List<GameObject>();
                for (int i = 0; i < children.Length; i++)
                {
                        // Only direct children count as skins; deeper descendants are ignored.
                        if (children[i].parent == gameObject.transform)
                        {
                                skins.Add(children[i].gameObject);
                        }
                }
                buildingSkins = skins.ToArray();
        }
}
