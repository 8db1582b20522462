/*
 * Event arguments that carry an integer new value.
 */
using UnityEngine;

public class UIEventsValueChangedArgs : UIEventsArgs
{
	#region Public properties
	public int newValue { get; set; }
	#endregion
}
