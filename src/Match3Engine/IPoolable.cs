/*
 * Declares hooks for an object entering and leaving a pool.
 */
using UnityEngine;

namespace Match3Engine
{
	public interface IPoolable
	{
		void OnPoolEnter();
		void OnPoolExit();
	}
}
