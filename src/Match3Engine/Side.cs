/*
 * Directions: Null, the four straight sides and the four diagonal corners.
 */
using UnityEngine;

namespace Match3Engine
{
	public enum Side
	{
		Null,
		Top,
		Bottom,
		Right,
		Left,
		TopRight,
		TopLeft,
		BottomRight,
		BottomLeft
	}
}
