/*
 * Contract for any object that exposes a read-only float weight.
 */
using UnityEngine;

public interface IWeightObject
{
	float Weight { get; }
}
