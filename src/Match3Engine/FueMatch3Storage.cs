/*
 * Asset listing FUE data groups; GetFUE returns the first group holding any condition that matches
 * level, type and key exactly, or null when no group does.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Match3Engine
{
    [Serializable]
    [CreateAssetMenu(menuName = "FUE/Storage")]
    public class FueMatch3Storage : ScriptableObject
    {
        public bool disableFUE;

        /// <summary>
        /// Production builds always report false here, whatever disableFUE holds.
        /// </summary>
        public bool Disable
        {
            get
            {
                if (ResourceManager.GetGeneralSettings().IsProductionBuild())
                    return false;
                return disableFUE;
            }
        }

        public List<FUEMatch3Data> fues = new List<FUEMatch3Data>();

        public FUEMatch3Data GetFUE(int level, Match2Type match2Type, string match2Key)
        {
            var fues = this.fues.Find(x =>
                x.conditions.Find(y => y.level == level && y.match2Type == match2Type && y.match2Key == match2Key) != null);
            return fues;
        }
    }
}
