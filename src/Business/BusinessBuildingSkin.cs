/*
 * Tints every listed sprite according to a building state: opaque for Visible and half transparent
 * for Transperent. Any other state changes nothing and logs in debug mode.
 */
using UnityEngine;

namespace Business
{
    public class BusinessBuildingSkin : MonoBehaviour
    {
        public SpriteRenderer[] sprites;

        void Start()
        {
        }

        public void ChangeState(BusinessBuilding.State state)
        {
            switch (state)
            {
                case BusinessBuilding.State.Visible:
                    SetColor(new Color(1, 1, 1, 1));
                    break;
                case BusinessBuilding.State.Transperent:
                    // Half alpha marks a building that is placed but not yet confirmed.
                    SetColor(new Color(1, 1, 1, 0.5f));
                    break;
                default:
					if (ResourceManager.GetGeneralSettings().DebugMode)
                    	Debug.Log("Wrong Business Building State!");
                    break;
            }
        }

        void SetColor(Color color)
        {
            foreach (SpriteRenderer sprite in sprites)
            {
                sprite.color = color;
            }
        }
    }
}
