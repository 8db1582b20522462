/*
 * Event handler that reports whether it can show and then exits through a try-again callback or an
 * exit callback.
 */
using System;

namespace Match3Engine.Core.EventSystem
{
	public interface ITryAgainHandler : IEventHandler
	{
		bool CanShow();
		void Exit(Action tryAgain, Action exit);
	}
}
