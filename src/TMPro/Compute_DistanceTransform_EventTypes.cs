/*
 * Events of a distance transform computation: processing and completed.
 */
using UnityEngine;

namespace TMPro
{
	public enum Compute_DistanceTransform_EventTypes { Processing, Completed }
}
