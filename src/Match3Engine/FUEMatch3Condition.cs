/*
 * Serializable entry keyed by match2 type, level and key, carrying a list of step field names.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Match3Engine
{
    [Serializable]
    public class FUEMatch3Condition
    {
        public Match2Type match2Type;
        public int level;
        [Tooltip("Match2Type.Default, field is empty")]
        public string match2Key = string.Empty;
        
        public List<string> stepFieldNames = new List<string>();
    }
}
