/*
 * Drives a hint visual placed over a bomb. AdjustTo records the bomb and sets the scale of
 * ScaleablePart. SwitchSideParticles then reads that recorded bomb's board neighbours to switch
 * the four side particle objects on or off. AdjustTo must run first, because SwitchSideParticles
 * dereferences the stored bomb.
 */
using UnityEngine;
using Match3Engine;

public class ComboBoosterHint : MonoBehaviour
{
    [System.Serializable]
    public class AdjustData
    {
        public BombBase Target;
        public float Scale = 1f;
    }

    public Transform ScaleablePart;

    public AdjustData[] AdjustSettings;

    private BombBase _bombBase;

    public Transform TopParticles;
    public Transform RightParticles;
    public Transform BottomParticles;
    public Transform LeftParticles;

    public void  AdjustTo(BombBase bombBase)
    {
        _bombBase = bombBase;

        // Resetting first means a bomb type with no matching entry gets scale 1 instead of keeping
        // the previous bomb's scale. Types are compared exactly, so a subclass of Target does not
        // match, and the first matching entry wins.
        ScaleablePart.localScale = Vector3.one;
        foreach (var adjust in AdjustSettings)
        {
            if (bombBase.GetType() == adjust.Target.GetType())
            {
                ScaleablePart.localScale = Vector3.one * adjust.Scale;

                break;
            }
        }
    }

    public void SwitchSideParticles()
    {
        // A side lights only when that neighbour slot exists and holds a chip whose powerup is
        // Bomb. If the bomb's chip has no parent slot, all four objects keep their current state.
        if (_bombBase.GetChip().parentSlot != null)
        {
            TopParticles.gameObject.SetActive(
                _bombBase.GetChip().parentSlot.slot.topSlot != null &&
                _bombBase.GetChip().parentSlot.slot.topSlot.GetChip() != null &&
                _bombBase.GetChip().parentSlot.slot.topSlot.GetChip().powerup == Chip.PowerupType.Bomb);

            RightParticles.gameObject.SetActive(
                _bombBase.GetChip().parentSlot.slot.rightSlot != null &&
                _bombBase.GetChip().parentSlot.slot.rightSlot.GetChip() != null &&
                _bombBase.GetChip().parentSlot.slot.rightSlot.GetChip().powerup == Chip.PowerupType.Bomb);

            BottomParticles.gameObject.SetActive(
                _bombBase.GetChip().parentSlot.slot.bottomSlot != null &&
                _bombBase.GetChip().parentSlot.slot.bottomSlot.GetChip() != null &&
                _bombBase.GetChip().parentSlot.slot.bottomSlot.GetChip().powerup == Chip.PowerupType.Bomb);

            LeftParticles.gameObject.SetActive(
                _bombBase.GetChip().parentSlot.slot.leftSlot != null &&
                _bombBase.GetChip().parentSlot.slot.leftSlot.GetChip() != null &&
                _bombBase.GetChip().parentSlot.slot.leftSlot.GetChip().powerup == Chip.PowerupType.Bomb);
        }
    }
}
