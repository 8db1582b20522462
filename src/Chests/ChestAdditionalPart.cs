/*
 * Makes a chest available only once its CurrentLevel is above zero.
 */
using Assets.Scripts.Cutscene;

namespace Chests
{
    [NodeGroup("Chests")]
    public class ChestAdditionalPart : ChestPart
    {
        public override bool IsChestAvailable
        {
            get
            {
                return CurrentLevel > 0;
            }
        }
    }
}
