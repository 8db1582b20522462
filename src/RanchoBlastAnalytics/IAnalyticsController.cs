/*
 * Analytics controller with init, user id tracking, custom events with parameter maps and received
 * invite deep links.
 */
using System.Collections.Generic;

namespace RanchoBlastAnalytics
{
	public interface IAnalyticsController
	{
		void Init();
		void TrackGameUserId(string id);
		void TrackCustomEvent(string eventName, Dictionary<string, object> parameters);
		void InviteReceived(string deepLink);
	}
}
