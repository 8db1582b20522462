/*
 * Spine blend modes: normal, additive, multiply and screen.
 */
using UnityEngine;

namespace Spine {
	public enum BlendMode {
		Normal,
		Additive,
		Multiply,
		Screen
	}
}
