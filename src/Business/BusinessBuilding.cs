/*
 * Scene object for a placed business. It holds the item, its zone and one skin object per level.
 * Disable hides every skin. SetTransperent and SetVisible show only the skin for the item's level
 * and tint it through BusinessBuildingSkin. SetBuildZone moves the building onto a zone, frees the
 * old one and records the zone id on the item.
 */
using UnityEngine;

namespace Business
{
    public class BusinessBuilding : MonoBehaviour
    {
        public BuildZone buildZone;
        public BusinessItem item;
        public enum State { Disable, Transperent, Visible };
        public State state;
        /// <summary>
        /// One skin per level; UpdateSkin picks by item.level.
        /// </summary>
        public GameObject[] buildingSkins;
        public Transform buildingObject;

        public Vector3 incomeBtnOffset;

        void Start()
        {
            // buildingObject is set at Start and is what SetBuildZone moves and BuildManager
            // destroys.
            buildingObject = transform;
        }

        /// <summary>
        /// Only hides the skins; it does not call UpdateSkin.
        /// </summary>
        public void Disable()
        {
            state = State.Disable;

            foreach (GameObject building in buildingSkins)
            {
                building.SetActive(false);
            }
        }

        public void SetTransperent()
        {
            state = State.Transperent;
            UpdateSkin();
        }

        public void SetVisible()
        {
            state = State.Visible;
            UpdateSkin();
        }

        public void UpdateSkin()
        {
            foreach (GameObject building in buildingSkins)
            {
                building.SetActive(false);
            }

            // Levels past the last skin reuse the last one. Example: with 3 skins, level 5 shows
            // index 2. Each skin needs a BusinessBuildingSkin component.
            if (item.level >= buildingSkins.Length)
            {
                buildingSkins[buildingSkins.Length - 1].SetActive(true);
                buildingSkins[buildingSkins.Length - 1].GetComponent<BusinessBuildingSkin>().ChangeState(state);
            }
            else
            {
                buildingSkins[item.level].SetActive(true);
                buildingSkins[item.level].GetComponent<BusinessBuildingSkin>().ChangeState(state);
            }
        }

        public void SetBuildZone(BuildZone bz)
        {
            // The previous zone is marked empty before the new one is taken.
            if (buildZone != null)
            {
                buildZone.empty = true;
                buildZone = null;
            }

            buildZone = bz;

            buildZone.SetDefault();

            buildZone.empty = false;
            buildingObject.position = bz.transform.position;
            // Stores the zone id on the item so the placement is known through the item.
            item.buildZoneID = bz.id;
        }
    }
}
