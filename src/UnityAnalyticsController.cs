/*
 * Implements IAnalyticsSystem by forwarding each game event to Unity Analytics as a custom event.
 * Every method builds a dictionary of named parameters from its arguments and sends it under a
 * fixed event name; four events send no parameters at all. Enum arguments are cast to int before
 * sending, except in OnRewardedVideo. The class keeps no state, so calls can come in any order;
 * the level events also log to the console when the general settings' DebugMode is on.
 */
using System.Collections.Generic;

using UnityEngine.Analytics;

public class UnityAnalyticsController : UnityEngine.MonoBehaviour, IAnalyticsSystem
{
	public void CreateAccount()
	{
		// Parameterless events call CustomEvent with the name alone.
		Analytics.CustomEvent("CreateAccount");
	}

	public void OnUserSNConnect(AnalyticsEnums.SNTypeEnum connectedSNType, string userId)
	{
		var eventName = "OnUserSNConnect";
		// The network type is sent as its integer value together with that network's user id.
		var values = new Dictionary<string, object>
		{
			{ "connectedSNType", (int) connectedSNType },
			{ "connectedSNUserId", userId },
		};

		Analytics.CustomEvent(eventName, values);
	}

	public void OnUserSNDisconnect()
	{
		Analytics.CustomEvent("OnUserSNDisconnect");
	}

	public void OnUserRateApp(bool fromSettings, int level)
	{
		var values = new Dictionary<string, object>
		{
			{ "levelId", level },
		};

		// The flag selects between two event names, so ratings from settings arrive under their
		// own name; both carry the level id.
		if (fromSettings)
		{
			Analytics.CustomEvent("OnUserRateAppFromSettings", values);
		}
		else
		{
			Analytics.CustomEvent("OnUserRateApp", values);
		}
	}

	public void OnUserInviteFriends()
	{
		Analytics.CustomEvent("OnUserInviteFriends");
	}

	public void OnUserLivesAction(bool isSend, int amount)
	{
		var eventName = "OnUserLivesAction";
		// One event name serves both values of isSend; the flag and amount go as parameters.
		var values = new Dictionary<string, object>
		{
			{ "isSend", isSend },
			{ "amount", amount },
		};

		Analytics.CustomEvent(eventName, values);
	}

	public void OnUserLivesReaction()
	{
		Analytics.CustomEvent("OnUserLivesReaction");
	}

	public void OnPnReaction(bool pushTriggered, int pushType, int pushMessageId)
	{
		var eventName = "OnPnReaction";
		var values = new Dictionary<string, object>
		{
			{ "pushTriggered", pushTriggered },
			{ "pushType", pushType },
			{ "pushMessageId", pushMessageId },
		};

		Analytics.CustomEvent(eventName, values);
	}

	public void SetUserPnToken(string pnToken)
	{
		// pnType is overwritten with GCM right away, so every token is reported as GCM, sent as
		// its integer.
		var pnType = AnalyticsEnums.PnType.UNDEFINED;

		pnType = AnalyticsEnums.PnType.GCM;

		var eventName = "SetUserPnToken";
		var values = new Dictionary<string, object>
		{
			{ "pnType", (int) pnType },
			{ "pnToken", pnToken },
		};

		Analytics.CustomEvent(eventName, values);
	}

	public void SocialLogin(AnalyticsEnums.SnType connectedSNType, string authToken)
	{
		var eventName = "SocialLogin";
		// Sends the network type as an integer together with the token string.
		var values = new Dictionary<string, object>
		{
			{ "snType", (int) connectedSNType },
			{ "authToken", authToken },
		};

		Analytics.CustomEvent(eventName, values);
	}

	public void OnSubscribe(AnalyticsEnums.SnType snType)
	{
		var eventName = "OnSubscribe";
		// Only the network type, as an integer, is sent.
		var values = new Dictionary<string, object>
		{
			{ "snType", (int) snType },
		};

		Analytics.CustomEvent(eventName, values);
	}

	public void OnItemPurchased(
		string itemName,
		float itemPrice,
		int levelId,
		bool hardCurrency,
		int coinsAfterBuy)
	{
		var eventName = "OnItemPurchased";
		// The price is sent as a float, with the hard-currency flag and the coin balance after
		// buying.
		var values = new Dictionary<string, object>
		{
			{ "itemName", itemName },
			{ "itemPrice", itemPrice },
			{ "levelId", levelId },
			{ "hardCurrency", hardCurrency },
			{ "coinsAfterBuy", coinsAfterBuy },
		};

		Analytics.CustomEvent(eventName, values);
	}

	public void OnItemPurchasedWithValidation(
		AnalyticsEnums.SNTypeEnum snType,
		bool testing,
		string receipt,
		string itemName,
		float itemPrice,
		int levelId)
	{
		var eventName = "OnItemPurchasedWithValidation";
		// Carries the store receipt and a testing flag alongside the item details.
		var values = new Dictionary<string, object>
		{
			{ "snType", (int) snType },
			{ "testing", testing },
			{ "receipt", receipt },
			{ "itemName", itemName },
			{ "itemPrice", itemPrice },
			{ "levelId", levelId },
		};

		Analytics.CustomEvent(eventName, values);
	}

	public void OnRewardedVideo(PlayType type, ShowResult result)
	{
		var eventName = "OnRewardedVideo";
		// type and result are added as they are, without the int cast other enum parameters get.
		var values = new Dictionary<string, object>
		{
			{ "type", type },
			{ "result", result },
		};

		Analytics.CustomEvent(eventName, values);
	}

	public void OnLevelStart(int levelId)
	{
		// Console logging depends only on DebugMode; the analytics event is sent either way.
		if (ResourceManager.GetGeneralSettings().DebugMode)
			UnityEngine.Debug.LogFormat("{0} {1}", "OnLevelStart", levelId);

		var eventName = "OnLevelStart";
		var values = new Dictionary<string, object>
		{
			{ "levelId", levelId },
		};

		Analytics.CustomEvent(eventName, values);
	}

	public void OnLevelEnd(int levelId, bool won, int movesLeft, int duration)
	{
		if (ResourceManager.GetGeneralSettings().DebugMode)
			UnityEngine.Debug.LogFormat("{0} {1} {2} {3} {4}", "OnLevelEnd", levelId, won, movesLeft, duration);

		var eventName = "OnLevelEnd";
		var values = new Dictionary<string, object>
		{
			{ "levelId", levelId },
			{ "won", won },
			{ "movesLeft", movesLeft },
			{ "duration", duration },
		};

		Analytics.CustomEvent(eventName, values);
	}

	/// <summary>
	/// Same event name as the shorter overload, with avg, fuuu and nwa appended; the debug log
	/// still prints the event name and the four shared values only.
	/// </summary>
	public void OnLevelEnd(int levelId, bool won, int movesLeft, int duration, int avg, int fuuu, bool nwa)
	{
		if (ResourceManager.GetGeneralSettings().DebugMode)
			UnityEngine.Debug.LogFormat("{0} {1} {2} {3} {4}", "OnLevelEnd", levelId, won, movesLeft, duration);

		var eventName = "OnLevelEnd";
		var values = new Dictionary<string, object>
		{
			{ "levelId", levelId },
			{ "won", won },
			{ "movesLeft", movesLeft },
			{ "duration", duration },
			{ "avg", avg },
			{ "fuuu", fuuu },
			{ "nwa", nwa },
		};

		Analytics.CustomEvent(eventName, values);
	}

	public void UpdateUserInfo(
		string imageUrl,
		string name,
		string email,
		int score,
		int lives,
		int softCurrency,
		int hardCurrency,
		int energy)
	{
		var eventName = "UpdateUserInfo";
		// Sends eight profile and balance fields in one event.
		var values = new Dictionary<string, object>
		{
			{ "imageUrl", imageUrl },
			{ "name", name },
			{ "email", email },
			{ "score", score },
			{ "lives", lives },
			{ "softCurrency", softCurrency },
			{ "hardCurrency", hardCurrency },
			{ "energy", energy },
		};

		Analytics.CustomEvent(eventName, values);
	}

	public void OnItemUsed(string itemName, int levelId, int beforeUsingCount)
	{
		var eventName = "OnItemUsed";
		// Sends the item name with the level and the count the caller reports from before use.
		var values = new Dictionary<string, object>
		{
			{ "itemName", itemName },
			{ "levelId", levelId },
			{ "beforeUsingCount", beforeUsingCount },
		};

		Analytics.CustomEvent(eventName, values);
	}

	public void InsertUserBonus(AnalyticsEnums.BonusType bonusType, int amount, string description)
	{
		var eventName = "InsertUserBonus";
		// The bonus type goes under the key type, cast to int.
		var values = new Dictionary<string, object>
		{
			{ "type", (int) bonusType },
			{ "amount", amount },
			{ "description", description },
		};

		Analytics.CustomEvent(eventName, values);
	}

	public void InsertUserCheat(string description)
	{
		var eventName = "InsertUserCheat";
		var values = new Dictionary<string, object>
		{
			{ "description", description },
		};

		Analytics.CustomEvent(eventName, values);
	}

	public void OnQuestCompleted(string questId)
	{
		var eventName = "OnQuestCompleted";
		// Reports only the completed quest's id.
		var values = new Dictionary<string, object>
		{
			{ "questId", questId },
		};

		Analytics.CustomEvent(eventName, values);
	}

	public void OnBuildUpSpeed(string questId, int timeTotal, int timeWhenSpeedUpHappened, int coinsSpent)
	{
		var eventName = "OnBuildUpSpeed";
		// Times are sent as the integers the caller supplies, with the coins spent on speeding up.
		var values = new Dictionary<string, object>
		{
			{ "questId", questId },
			{ "timeTotal", timeTotal },
			{ "timeWhenSpeedUpHappened", timeWhenSpeedUpHappened },
			{ "coinsSpent", coinsSpent },
		};

		Analytics.CustomEvent(eventName, values);
	}

	public void OnBuildingCustomized(string buildingId, string skinId)
	{
		var eventName = "OnBuildingCustomized";
		// Pairs the building id with the chosen skin id.
		var values = new Dictionary<string, object>
		{
			{ "buildingId", buildingId },
			{ "skinId", skinId },
		};

		Analytics.CustomEvent(eventName, values);
	}

	public void OnBusinessBuy(string businessId)
	{
		// The three business events each send only the business id and differ only in event name.
		var eventName = "OnBusinessBuy";
		var values = new Dictionary<string, object>
		{
			{ "businessId", businessId },
		};

		Analytics.CustomEvent(eventName, values);
	}

	public void OnBusinessBuild(string businessId)
	{
		var eventName = "OnBusinessBuild";
		var values = new Dictionary<string, object>
		{
			{ "businessId", businessId },
		};

		Analytics.CustomEvent(eventName, values);
	}

	public void OnBusinessAction(string businessId)
	{
		var eventName = "OnBusinessAction";
		var values = new Dictionary<string, object>
		{
			{ "businessId", businessId },
		};

		Analytics.CustomEvent(eventName, values);
	}
}
