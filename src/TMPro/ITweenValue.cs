/*
 * Internal tweened value that applies a percentage and reports its duration, its time scale use
 * and whether its target is valid.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
	internal interface ITweenValue
	{
		void TweenValue(float floatPercentage);

		bool ignoreTimeScale { get; }
		float duration { get; }
		bool ValidTarget();
	}
}
