/*
 * Contract for any object that exposes an EventBus instance to callers.
 */
using UnityEngine;

namespace EventBus
{
	public interface IEventBusOwner
	{
		EventBus EventBus { get; }
	}
}
