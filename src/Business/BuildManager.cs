/*
 * Runs the placement of business buildings. StartBuild or StartMove enters build mode, opens the
 * build panel, and tints empty zones by whether they fit the item's build type. The panel's Update
 * then picks a zone and moves businessBuilding there. ConfirmBuild, Cancel or Remove leaves build
 * mode, resets the zone tints and closes the panel. businessBuilding and _lastBuildZone carry the
 * current placement between these calls. Init must run before them, since it fills items and
 * zones.
 */
using System.Collections.Generic;

namespace Business
{
    public class BuildManager
    {
        public bool available;

        public List<BuildZone> zones;

        public List<BusinessItem> items;

        /// <summary>
        /// Read each frame by UIBuildPanel.Update to decide whether clicks choose a zone.
        /// </summary>
        public bool buildMode;

        /// <summary>
        /// The building being placed; UIBuildPanel moves it and makes it transparent when a zone is
        /// chosen.
        /// </summary>
        public BusinessBuilding businessBuilding;

        private UIBuildPanel _buildPanel;

        /// <summary>
        /// Zone the building held when StartMove began; Cancel puts a built item back there.
        /// </summary>
        private BuildZone _lastBuildZone;

        /// <summary>
        /// Disables confirm, cancel and remove until a build or move starts.
        /// </summary>
        public BuildManager()
        {
            GetBuildPanel();

            _buildPanel.CancelSetInteractable(false);
            _buildPanel.ConfirmSetInteractable(false);
            _buildPanel.RemoveSetInteractable(false);
        }

        /// <summary>
        /// Takes the business items the fabrica made and the build zones of the loaded scene.
        /// </summary>
        public void Init()
        {
            // Shares the fabrica's list rather than copying it.
            items = MonoSingleton<GameController>.Instance.BusinessFabrica.Items;
            // Snapshot of the zones in the loaded scene; zones created later are not included.
            zones = new List<BuildZone>(UnityEngine.Object.FindObjectsOfType<BuildZone>());
        }

        /// <summary>
        /// Linear search returning the first item with that name, or null if none matches.
        /// </summary>
        public BusinessItem GetItemWithName(string name)
        {
            foreach (BusinessItem item in items)
            {
                if (item.name == name)
                {
                    return item;
                }
            }

            return null;
        }

        /// <summary>
        /// Linear search returning the first zone with that id, or null if none matches.
        /// </summary>
        public BuildZone FindBuildZoneByID(int id)
        {
            foreach (BuildZone zone in zones)
            {
                if (zone.id == id)
                {
                    return zone;
                }
            }

            return null;
        }

        /// <summary>
        /// Confirm stays disabled here; UIBuildPanel enables it once a matching zone is picked.
        /// </summary>
        public void StartBuild(BusinessItem item)
        {
            if (_buildPanel == null)
                GetBuildPanel();

            _buildPanel.OpenWindow();
            _buildPanel.CancelSetInteractable(true);

            buildMode = true;

            // The first build of an item instantiates its prefab and links building and item both
            // ways. The building stays hidden until a zone is chosen; later calls reuse it.
            if (item.businessBuilding == null)
            {
                businessBuilding = UnityEngine.Object.Instantiate(item.businessBuildingPrefab).GetComponent<BusinessBuilding>();
                item.businessBuilding = businessBuilding;
                businessBuilding.item = item;
                businessBuilding.Disable();

            }
            else
            {
                businessBuilding = item.businessBuilding;
            }

            foreach (BuildZone buildZone in zones)
            {
                // Occupied zones are left untinted; empty zones go green if the type matches and
                // red otherwise.
                if (buildZone.empty)
                {
                    if (buildZone.type == item.buildType)
                    {
                        buildZone.SetGreen();
                    }
                    else
                    {
                        buildZone.SetRed();
                    }
                }
            }
        }

        /// <summary>
        /// Frees the building's current zone so it can be picked again, and enables Remove. It
        /// stores that zone for Cancel before handing over to StartBuild.
        /// </summary>
        public void StartMove(BusinessItem item)
        {
            if (_buildPanel == null)
                GetBuildPanel();

            _buildPanel.OpenWindow();
            _buildPanel.RemoveSetInteractable(true);

            _lastBuildZone = item.businessBuilding.buildZone;
            item.businessBuilding.buildZone.empty = true;
            StartBuild(item);
        }

        /// <summary>
        /// Leaves build mode without building. A built item returns to _lastBuildZone and is shown
        /// again. An unbuilt item is hidden, its chosen zone freed, and its object destroyed.
        /// </summary>
        public void Cancel()
        {
            buildMode = false;

            if (_buildPanel == null)
                GetBuildPanel();

            _buildPanel.CancelSetInteractable(false);
            _buildPanel.ConfirmSetInteractable(false);
            _buildPanel.RemoveSetInteractable(false);
            _buildPanel.CloseWindow();

            foreach (BuildZone buildZone in zones)
            {
                buildZone.SetDefault();
            }

            if (businessBuilding.item.state == BusinessItem.State.Built)
            {
                businessBuilding.SetBuildZone(_lastBuildZone);
                businessBuilding.SetVisible();
            }
            else
            {
                businessBuilding.Disable();

                // The zone is null when the player never picked one.
                if (businessBuilding.buildZone != null)
                    businessBuilding.buildZone.empty = true;
                
                UnityEngine.Object.Destroy(businessBuilding.buildingObject.gameObject);
            }

            UIMainController.Instance.GetWindow<UIQuestJournalWindow>("Journal").OpenWindow();
        }

        /// <summary>
        /// Shows the building and calls item.Build, which charges the price unless the item is
        /// already bought, and then closes build mode.
        /// </summary>
        public void ConfirmBuild()
        {
            businessBuilding.SetVisible();
            businessBuilding.item.Build();

            buildMode = false;

            if (_buildPanel == null)
                GetBuildPanel();

            _buildPanel.CancelSetInteractable(false);
            _buildPanel.ConfirmSetInteractable(false);
            _buildPanel.RemoveSetInteractable(false);
            _buildPanel.CloseWindow();

            foreach (BuildZone buildZone in zones)
            {
                buildZone.SetDefault();
            }
        }

        /// <summary>
        /// Frees the zone and hides the building. item.Remove then marks the item AvailableFree and
        /// destroys its object.
        /// </summary>
        public void Remove()
        {
            buildMode = false;

            if (_buildPanel == null)
                GetBuildPanel();

            _buildPanel.CancelSetInteractable(false);
            _buildPanel.ConfirmSetInteractable(false);
            _buildPanel.RemoveSetInteractable(false);
            _buildPanel.CloseWindow();

            foreach (BuildZone buildZone in zones)
            {
                buildZone.SetDefault();
            }

            businessBuilding.buildZone.empty = true;
            businessBuilding.Disable();
            businessBuilding.item.Remove();

            UIMainController.Instance.GetWindow<UIQuestJournalWindow>("Journal").OpenWindow();
        }

        private void GetBuildPanel()
        {
            _buildPanel = UIMainController.Instance.GetWindow<UIBuildPanel>("BuildWindow");
        }
    }
}
