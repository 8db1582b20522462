/*
 * Moves up to four edge colliders into the given bounds: Left and Right go to the horizontal edges
 * and Top and Bottom to the vertical ones, each pulled Offset inward and keeping its own z.
 */
using UnityEngine;


public class EffectColliders : MonoBehaviour
{
	public bool HasHorizontal;
	public bool HasVertical;
	public Collider2D Left, Right, Top, Bottom;
	public float Offset = 0.5f;

	public void Setup(Bounds bounds)
	{
		if (HasHorizontal)
		{
			// Unassigned colliders are skipped; e.g. center x 0, extents x 4 and Offset 0.5 put
			// Left at x -3.5.
			if (Left)
				Left.transform.position = new Vector3(bounds.center.x - bounds.extents.x + Offset, bounds.center.y, Left.transform.position.z);
			if (Right)
				Right.transform.position = new Vector3(bounds.center.x + bounds.extents.x - Offset, bounds.center.y, Right.transform.position.z);
		}
		if (HasVertical)
		{
			if (Top)
				Top.transform.position = new Vector3(bounds.center.x, bounds.center.y + bounds.extents.y - Offset, Top.transform.position.z);
			if (Bottom)
                Bottom.transform.position = new Vector3(bounds.center.x, bounds.center.y - bounds.extents.y + Offset, Bottom.transform.position.z);
		}
	}
}
