/*
 * Asset, created from the FUE menu, that holds the ordered actions FUEController plays for one
 * tutorial.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Match3Engine.FUE
{
    [CreateAssetMenu(menuName = "FUE/Create mechanic")]
    public class FUEMechanic : ScriptableObject
    {
        [HideInInspector] public List<FUEAction> actions = new List<FUEAction>();
    }
}
