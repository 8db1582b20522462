/*
 * Build-mode window. While BuildManager.buildMode is set, each left click is raycast into the
 * scene. A click on an empty zone whose type matches the building enables confirm and cancel,
 * makes the building transparent and moves it onto that zone. The Confirm, Cancel and Remove
 * buttons restore the HUD and then call the matching BuildManager method. Opening the window hides
 * the bottom HUD and the business clouds, and closing it shows the clouds again.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Business
{
    public class UIBuildPanel : UIBaseWindow
    {
        public Transform buildPanelRoot;
        public Button confirmBtn;
        public Button cancelBtn;
        public Button removeBtn;

        void Start()
        {
        }

        void Update()
        {
            if (MonoSingleton<GameController>.Instance.BuildManager.buildMode)
            {
                if (Input.GetMouseButtonDown(0))
                {
                    Ray r = Camera.main.ScreenPointToRay(Input.mousePosition);
                    RaycastHit hit;

                    // Uses 3D physics, so a zone needs a 3D collider to be hit.
                    if (Physics.Raycast(r, out hit))
                    {
                        BuildZone buildZone = hit.collider.GetComponent<BuildZone>();

                        if (buildZone != null)
                        {
                            // Occupied zones and zones of the other size are ignored, so clicks on
                            // them change nothing.
                            if (buildZone.empty && buildZone.type == MonoSingleton<GameController>.Instance.BuildManager.businessBuilding.item.buildType)
                            {
                                ConfirmSetInteractable(true);
                                CancelSetInteractable(true);
                                // Transparent first, then moved; picking another zone frees the
                                // previous one through SetBuildZone.
                                MonoSingleton<GameController>.Instance.BuildManager.businessBuilding.SetTransperent();
                                MonoSingleton<GameController>.Instance.BuildManager.businessBuilding.SetBuildZone(buildZone);
                            }
                        }
                    }
                }
            }
        }

        public void Confirm()
        {
            ShowHUD();
            MonoSingleton<GameController>.Instance.BuildManager.ConfirmBuild();
        }

        public void Cancel()
        {
            ShowHUD();
            MonoSingleton<GameController>.Instance.BuildManager.Cancel();
        }

        public void Remove()
        {
            ShowHUD();
            MonoSingleton<GameController>.Instance.BuildManager.Remove();
        }

        public void ShowHUD()
        {
            // Checks that the GameUI window exists before fetching it.
            if (UIMainController.Instance.HasWindow("GameUI"))
            {
                UIGameWindow gameUI = UIMainController.Instance.GetWindow<UIGameWindow>("GameUI");
                if (gameUI != null)
                    gameUI.ShowHUD();
            }
        }

        public void ConfirmSetInteractable(bool i)
        {
            confirmBtn.interactable = i;
        }

        public void CancelSetInteractable(bool i)
        {
            cancelBtn.interactable = i;
        }

        public void RemoveSetInteractable(bool i)
        {
            removeBtn.interactable = i;
        }

        public override void OpenWindow()
        {
            base.OpenWindow();

            // Hides the bottom elements of GameUI while building.
            UIMainController.Instance.GetWindow<UIGameWindow>("GameUI").HideBottomElements();

            // Closes the business clouds while the panel is open; CloseWindow reopens them.
            if (UIBusinessCloudManager.Instance)
                UIBusinessCloudManager.Instance.CloseWindow();
        }

        public override void CloseWindow()
        {
            base.CloseWindow();

            if (UIBusinessCloudManager.Instance)
                UIBusinessCloudManager.Instance.OpenWindow();
        }
    }
}
