/*
 * Declares an event type with no payload of its own, built on EventBase's default constructor.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;


namespace EventBus
{
	public class EventTestInput : EventBase
	{
		public EventTestInput() : base() { }
	}
}
