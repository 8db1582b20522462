/*
 * Scene marker for a place a building can stand, with an id, a size type and an occupied flag. Its
 * sprite is tinted green or red during build mode and made transparent otherwise.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Business
{
    public class BuildZone : MonoBehaviour
    {
        public int id;
        public BusinessItem.BuildType type;
        /// <summary>
        /// True when no building occupies the zone; BusinessBuilding.SetBuildZone and BuildManager
        /// set it.
        /// </summary>
        public bool empty;

        SpriteRenderer sprite;

        public static List<BuildZone> buildZones;

        public Vector3 pos;

        void Start()
        {
            sprite = GetComponent<SpriteRenderer>();
            // World position cached at Start.
            pos = transform.position;
            SetDefault();
        }

        public void SetGreen()
        {
            if (sprite)
            {
                sprite.color = Color.green;
            }
        }

        public void SetRed()
        {
            if (sprite)
            {
                sprite.color = Color.red;
            }
        }

        public void SetDefault()
        {
            if (sprite)
            {
                // Fully transparent white, so the marker is invisible outside build mode.
                sprite.color = new Color(1, 1, 1, 0);
            }
        }
    }
}
