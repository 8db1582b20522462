/*
 * Serializable settings asset that lists buildings, each with a list of steps. Each step carries a
 * name, a back-office id, a step type, a shop status and customization data made of a price and a
 * sprite name. The asset is created from the editor's Settings menu and filled in the inspector.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace BuildingSettingsSpace
{
    [Serializable]
    public class BuildingData
    {
        [Serializable]
        public class StepData
        {
            public enum StepType
            {
                @default = 0,
                progress = 1,
                final = 2
            }

            [Serializable]
            public class CustomizationData
            {
                public int price;
                public string sprite;
            }

            public string name;

            /// <summary>
            /// Initialized here so that a new step never starts with a null customization block.
            /// </summary>
            public CustomizationData customizationData = new CustomizationData();

            public int backofficeId;
            public StepType stepType;
            public Shop.Status status;
        }

        public string name;
        public List<StepData> steps = new List<StepData>();
    }

    [CreateAssetMenu(fileName = "BuildingsSettings", menuName = "Settings/Buildings Settings")]
    public class BuildingsSettings : ScriptableObject
    {
        public List<BuildingData> building = new List<BuildingData>();
    }
}
