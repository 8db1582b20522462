/*
 * Offsets the sorting order of child sprite renderers and of the mesh renderers on child
 * SkeletonAnimations.
 */
using UnityEngine;
using Spine.Unity;

public class SortingOrderSetter : MonoBehaviour
{
	public void SetOrder(int order)
	{
		SpriteRenderer[] spriteRenderers = GetComponentsInChildren<SpriteRenderer>();
		foreach (SpriteRenderer spriteRenderer in spriteRenderers)
		{
			// The order is added, not set, so calls accumulate: an order of 2 becomes 12 after
			// SetOrder(5) is called twice. Inactive children are not returned by
			// GetComponentsInChildren.
			spriteRenderer.sortingOrder += order;
		}
		SkeletonAnimation[] skeletonAnimations = GetComponentsInChildren<SkeletonAnimation>();
		foreach (SkeletonAnimation skeletonAnimation in skeletonAnimations)
		{
			var cache = skeletonAnimation.gameObject.GetComponent<MeshRenderer>();
			cache.sortingOrder += order;
		}
	}
}
