/*
 * Movement modes: from, to, or from the initial position.
 */
using UnityEngine;

public enum MovementType
{
	From,
	To,
	FromInitialPosition
}
