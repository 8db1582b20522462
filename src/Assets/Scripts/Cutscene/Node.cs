/*
 * Base ScriptableObject for graph nodes. It re-exposes name and hideFlags as properties that
 * forward to the underlying Unity object, and it copies a node with Instantiate.
 */
using System;
using UnityEngine;

namespace Assets.Scripts.Cutscene
{
    [Serializable]
    public class Node : ScriptableObject 
    {
	    public new string name {
		    get { return base.name; }
		    set { base.name = value; }
	    }

	    public new HideFlags hideFlags {
		    get { return base.hideFlags; }
		    set { base.hideFlags = value; }
	    }

        public virtual Node Clone()
        {
            return Instantiate(this);
        }
    }
}
