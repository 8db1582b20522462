/*
 * Serializable record of a named action, its navigation point and facing direction.
 */
using UnityEngine;

[System.Serializable]
public class BuildingActionData
{
	public string Name;

	public Transform NavigationPoint;

	public int DirectionToLook;
}
