/*
 * FUEItem subclass in the FUE node group with no members of its own.
 */
using UnityEngine;
using UnityEngine.Serialization;

namespace Match3Engine.FUE
{
    [Assets.Scripts.Cutscene.NodeGroup("FUE")]
    public class FUESettingsItem : FUEItem
    {
    }
}
