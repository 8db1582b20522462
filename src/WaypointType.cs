/// <summary>
/// Waypoint kinds used by IWaypoint, with Point at zero and Node at one.
/// </summary>
public enum WaypointType
{
	Point,
	Node,
}
