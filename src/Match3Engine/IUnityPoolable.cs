/*
 * Poolable Unity object exposing its GameObject, a settable despawn action and a Despawn method.
 */
using System;
using UnityEngine;

namespace Match3Engine
{
	public interface IUnityPoolable : IPoolable
	{
		Action DespawnAction { get; set; }

		GameObject gameObject { get; }

		void Despawn();
	}
}
