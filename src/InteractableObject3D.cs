/*
 * Makes an object clickable through a BoxCollider that Awake turns into a trigger; enabling or
 * disabling interaction toggles it, doing nothing before Awake caches it.
 */
using UnityEngine;

[RequireComponent(typeof(BoxCollider))]
public class InteractableObject3D : BaseInteractableGameobject
{
	private BoxCollider _cachedCollider;

	protected void Awake()
	{
		_cachedCollider = GetComponent<BoxCollider>();
		_cachedCollider.isTrigger = true;
	}

	public override void EnableInteract()
	{
		if (_cachedCollider)
		{
			_cachedCollider.enabled = true;
		}
	}

	public override void DisableInteract()
	{
		if (_cachedCollider)
		{
			_cachedCollider.enabled = false;
		}
	}
}
