/*
 * Holds the player's saved progress, with accessors that keep its lists consistent. Each field is
 * serialized under its numeric DataMember name, so existing saves are matched by that key, not by
 * the field's name or position. The constructor seeds a fresh save from game and currency
 * settings. Update refreshes build data. Apply resets unlimited lives when the clock reads earlier
 * than the last save, and drops duplicate entries for currencies whose settings have a sprite.
 * Currencies, lootboxes and buffs are lists of small structs looked up by type, so every change
 * replaces a whole element.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using UnityEngine;

[Serializable]
[DataContract]
public class ProgressData : BaseData
{
	[DataMember(Name = "1")]
	public int Hearts;

	[DataMember(Name = "2")]
	public bool HasEnteredTheGameOnce;

	[DataMember(Name = "3")]
	public int Match3Level;

	/// <summary>
	/// Holds one entry per key and Match2Type. GetMatch3Data with a type creates a missing entry at
	/// level 1.
	/// </summary>
	[DataMember(Name = "5")]
	public List<AdditionalMatch3Data> additionalMatch3Levels = new List<AdditionalMatch3Data>();

	[DataMember(Name = "13")]
	public bool FbRewardReceived;

	[DataMember(Name = "14")]
	public bool IntroVideoWatched;

	[DataMember(Name = "15")]
	public bool IntroFueWatched;

	[DataMember(Name = "16")]
	public int InviteFriendsAttemtsCount;

	[DataMember(Name = "17")]
	public int LastLevelWithInviteFriends;

	[DataMember(Name = "18")]
	public int LastLevelWithFacebookReminder;

	[DataMember(Name = "19")]
	public int FacebookReminderAttemtsCount;

	[DataMember(Name = "20")]
	public int LevelsInRowWithOutFail;

	[DataMember(Name = "4")]
	public bool Match3LevelStarted;

	[DataMember(Name = "6")]
	public bool WaitingForNextHeart;

	[DataMember(Name = "7")]
	public int NextHeartRecoveryTime;

	[DataMember(Name = "8")]
	public int CreateTime;

	[DataMember(Name = "9")]
	public int SaveTime;

	[DataMember(Name = "10")]
	public int WinningStreak;

	[DataMember(Name = "11")]
	public int LosingStreak;

	[DataMember(Name = "12")]
	public bool UsedMessegesEver;

	[DataMember(Name = "21")]
	public int LastLevelCompleted;

	[DataMember(Name = "22")]
	public int LastLevelStarted;

	[DataMember(Name = "23")]
	public int LastEnterGameDay;

	[DataMember(Name = "24")]
	public int LastDailyBonusDay;

	[DataMember(Name = "25")]
	public int LastDailyBonusShowTime;

	[DataMember(Name = "26")]
	public int LastUnlimitedLivesPeriod;

	[DataMember(Name = "27")]
	public int LastUnlimitedLivesAddedTime;

	[DataMember(Name = "28")]
	public bool EverLoginToFacebook;

	[DataMember(Name = "29")]
	public bool GiveFBGift;

	[DataMember(Name = "30")]
	public bool EverRatedUs;

	[DataMember(Name = "31")]
	public int BuildNumber;

	[DataMember(Name = "32")]
	public int BuildNumberUpdateVerifier;

	[DataMember(Name = "33")]
	public int MinSupportedVersion;

	[DataMember(Name = "34")]
	public List<string> ScheduledFUEs = new List<string>();

	[DataMember(Name = "35")]
	public List<string> Mails = new List<string>();

	[DataMember(Name = "36")]
	public List<string> RecievedRewards = new List<string>();

	/// <summary>
	/// Indexed by (int)BoosterType. The constructor sizes it to the enum count, and GetBooster or
	/// AddBooster throws on an array shorter than that.
	/// </summary>
	[DataMember(Name = "37")]
	public int[] Boosters = new int[0];

	[DataMember(Name = "38")]
	public int[] BoostsUsedCounter = new int[0];

	[DataMember(Name = "39")]
	public List<int> UnlockedPrelevelBoosters = new List<int>();

	[DataMember(Name = "40")]
	public List<AchievementData> Achievements = new List<AchievementData>();

	/// <summary>
	/// Expected to hold at most one entry per type. GetCurrency and AddCurrency use the first
	/// match, and SetCurrency removes later duplicates.
	/// </summary>
	[DataMember(Name = "42")]
	public List<CurrencyData> Currencys = new List<CurrencyData>();

	[DataMember(Name = "43")]
	public int RewardChestTaked;

	[DataMember(Name = "44")]
	public bool RewardChestInitialized;

	[DataMember(Name = "45")]
	public string LastLevelKey;

	[DataMember(Name = "46")]
	public int LastPiggyBankMultiplierPeriod;

	[DataMember(Name = "47")]
	public int LastPiggyBankMultiplierAddedTime;

	[DataMember(Name = "48")]
	public int LastLevelMultiplierPeriod;

	[DataMember(Name = "49")]
	public int LastLevelMultiplierAddedTime;

	[DataMember(Name = "50")]
	public int LastTournamentScoreMultiplierPeriod;

	[DataMember(Name = "51")]
	public int LastTournamentScoreMultiplierAddedTime;

	[DataMember(Name = "52")]
	public List<LootboxData> Lootbox = new List<LootboxData>();

	[DataMember(Name = "53")]
	public bool IsAlreadyShowLootboxInfoPopup;

	[DataMember(Name = "54")]
	public int LastBoosterBuffScoreMultiplierPeriod;

	[DataMember(Name = "55")]
	public List<BuffData> BuffsData = new List<BuffData>();

	[Serializable]
	[DataContract]
	public struct AchievementData
	{
		[DataMember(Name = "1")]
		public AchievementId id;

		[DataMember(Name = "2")]
		public bool complete;

		[DataMember(Name = "3")]
		public int progress;

		[DataMember(Name = "4")]
		public int rewards;

		[DataMember(Name = "5")]
		public int notices;

		[DataMember(Name = "6")]
		public bool sendToGooglePlayGameService;

		[DataMember(Name = "7")]
		public bool sendToIOSGameCenter;
	}

	[Serializable]
	[DataContract]
	public struct FbFriendGift
	{
		[DataMember(Name = "1")]
		public string senderId;

		[DataMember(Name = "2")]
		public string senderName;

		[DataMember(Name = "3")]
		public int count;
	}

	[Serializable]
	[DataContract]
	public struct CurrencyData
	{
		[DataMember(Name = "1")]
		public SoftCurrencyType type;

		[DataMember(Name = "2")]
		public int value;
	}

	[Serializable]
	[DataContract]
	public struct LootboxData
	{
		[DataMember(Name = "1")]
		public Lootbox.LootboxType type;

		[DataMember(Name = "2")]
		public int value;
	}

	[Serializable]
	[DataContract]
	public struct BuffData
	{
		[DataMember(Name = "1")]
		public BuffType type;

		[DataMember(Name = "2")]
		public int lastPeriod;

		[DataMember(Name = "3")]
		public int lastAddedTime;
	}

	public ProgressData()
	{
		// A new save starts with full hearts and at match-3 level 1.
		Hearts = ResourceManager.GetGameSettings().maxHearts;
		Match3Level = 1;
		BuildNumber = ResourceManager.GetGeneralSettings().GetBuildNumber();
		int minSupportedVersion = ResourceManager.GetGameSettings().minSupportedVersion;
		// MinSupportedVersion is still 0 here, so a setting of 12 gives Math.Max(0, 12) = 12, and
		// a setting of 0 leaves it at 0.
		if (minSupportedVersion != 0)
		{
			MinSupportedVersion = Math.Max(MinSupportedVersion, minSupportedVersion);
		}
		else
		{
			MinSupportedVersion = 0;
		}
		Boosters = new int[Enum.GetValues(typeof(BoosterType)).Length];
		BoostsUsedCounter = new int[Enum.GetValues(typeof(BoosterType)).Length];
		// CreateTime is copied from SaveTime, so IsNew stays true until SaveTime gets a different
		// value.
		UpdateSaveTime();
		CreateTime = SaveTime;
		CurrencySettings currencySettings = ResourceManager.GetCurrencySettings();
		// Every currency in settings is listed with its start value, so later lookups find an
		// entry for it.
		Currencys.Clear();
		foreach (CurrencySettings.CurrencySettingsItem item in currencySettings.availableCurrency)
		{
			Currencys.Add(new CurrencyData
			{
				type = item.type,
				value = item.startValue
			});
		}
	}

	public bool IsNew()
	{
		return SaveTime == CreateTime;
	}

	public void UpdateSaveTime()
	{
		SaveTime = DateTimeUtils.GetCurrentTime();
	}

	public AdditionalMatch3Data GetMatch3Data(string key)
	{
		// Matches on key alone, taking the first entry of any type. Returns null when there is no
		// match, and unlike the overload below it adds nothing.
		return additionalMatch3Levels.Find(delegate(AdditionalMatch3Data x)
		{
			return x.key == key;
		});
	}

	public AdditionalMatch3Data GetMatch3Data(string key, Match3Engine.Match2Type type)
	{
		AdditionalMatch3Data additionalMatch3Data = additionalMatch3Levels.Find(delegate(AdditionalMatch3Data x)
		{
			return x.key == key && x.type == type;
		});
		// A lookup here has a side effect: an unknown key and type pair is added to
		// additionalMatch3Levels at level 1.
		if (additionalMatch3Data == null)
		{
			additionalMatch3Data = AddMatch3Data(key, type);
		}
		return additionalMatch3Data;
	}

	private AdditionalMatch3Data AddMatch3Data(string key, Match3Engine.Match2Type type)
	{
		AdditionalMatch3Data result = new AdditionalMatch3Data();
		result.type = type;
		result.key = key;
		result.level = 1;
		AdditionalMatch3Data item = result;
		additionalMatch3Levels.Add(item);
		return item;
	}

	public override void Update()
	{
		// The stored build number, minimum version and last level key are overwritten from the
		// running game. Unlike the constructor, the setting is taken as is, without Math.Max.
		BuildNumber = ResourceManager.GetGeneralSettings().GetBuildNumber();
		MinSupportedVersion = ResourceManager.GetGameSettings().minSupportedVersion;
		LastLevelKey = Match3Engine.LevelLoadController.LevelKey;
	}

	public override void Apply()
	{
		base.Apply();
		// If time cheats are off and the clock now reads earlier than the last save, the unlimited
		// lives period is cleared.
		if (!ResourceManager.GetGeneralSettings().IsEnableTimeCheats && DateTimeUtils.GetCurrentTime() < SaveTime)
		{
			LastUnlimitedLivesPeriod = 0;
		}
		for (int i = 0; i < Currencys.Count; i++)
		{
			SoftCurrencyType type = Currencys[i].type;
			CurrencySettings currencySettings = ResourceManager.GetCurrencySettings();
			// For each currency whose settings entry has a sprite, its own value is written back
			// through SetAndAddCurrency. The value stays the same, but SetCurrency deletes later
			// entries of that type. Those entries lie after index i, so the loop bound shrinks
			// with them.
			if (!(currencySettings.availableCurrency.Find(delegate(CurrencySettings.CurrencySettingsItem x)
			{
				return x.type == type;
			}).sprite == null))
			{
				SetAndAddCurrency(Currencys[i].value, Currencys[i].type);
			}
		}
	}

	public int Materials
	{
		get
		{
			return GetCurrency(SoftCurrencyType.Materials);
		}
	}

	public int Stars
	{
		get
		{
			return GetCurrency();
		}
	}

	public int Coins
	{
		get
		{
			return GetCurrency(SoftCurrencyType.Coins);
		}
	}

	public int SavedCoins
	{
		get
		{
			// Reading this runs Apply first, with its side effects on lives and currency entries,
			// before the coin count is read.
			Apply();
			return GetCurrency(SoftCurrencyType.Coins);
		}
	}

	public bool HasAnyBooster()
	{
		return Boosters.Any((int x) => x > 0);
	}

	public int GetBooster(BoosterType type)
	{
		return Boosters[(int)type];
	}

	public int AddBooster(BoosterType type, int value)
	{
		// Returns the new count. No bound is applied, so a negative value can take the count below
		// zero.
		return Boosters[(int)type] += value;
	}

	public bool HasCurrency(SoftCurrencyType type = SoftCurrencyType.Stars)
	{
		return Currencys.Exists((CurrencyData x) => x.type == type);
	}

	public int GetCurrency(SoftCurrencyType type = SoftCurrencyType.Stars)
	{
		int num = Currencys.FindIndex((CurrencyData x) => x.type == type);
		if (num != -1)
		{
			return Currencys[num].value;
		}
		// A type with no entry reads as 0.
		return 0;
	}

	public void AddCurrency(int value, SoftCurrencyType type = SoftCurrencyType.Stars)
	{
		int num = Currencys.FindIndex((CurrencyData x) => x.type == type);
		// A type with no entry gets none, so the added amount is lost; only SetAndAddCurrency
		// creates entries. CurrencyData is a struct, so the element is replaced whole.
		if (num != -1)
		{
			Currencys[num] = new CurrencyData
			{
				type = type,
				value = Currencys[num].value + value
			};
		}
	}

	public void AddLootbox(int value, Lootbox.LootboxType type = global::Lootbox.LootboxType.Default)
	{
		// The total is clamped at 0: holding 2 and adding -5 stores 0. A missing type is appended.
		value = Mathf.Max(0, GetLootbox(type) + value);
		int num = Lootbox.FindIndex((LootboxData x) => x.type == type);
		LootboxData item = new LootboxData
		{
			type = type,
			value = value
		};
		if (num == -1)
		{
			Lootbox.Add(item);
		}
		else
		{
			Lootbox[num] = item;
		}
	}

	public int GetLootbox(Lootbox.LootboxType type)
	{
		int num = Lootbox.FindIndex((LootboxData x) => x.type == type);
		if (num == -1)
		{
			return 0;
		}
		return Lootbox[num].value;
	}

	public int GetAllLootboxCount()
	{
		return Lootbox.Sum((LootboxData x) => x.value);
	}

	public void SetBuffData(BuffData data)
	{
		// Replaces the entry of the same type or appends one, so repeated calls do not add
		// duplicates.
		int num = BuffsData.FindIndex((BuffData x) => x.type == data.type);
		if (num == -1)
		{
			BuffsData.Add(data);
		}
		else
		{
			BuffsData[num] = data;
		}
	}

	public BuffData GetBuffData(BuffType type)
	{
		int num = BuffsData.FindIndex((BuffData x) => x.type == type);
		// An unknown type is stored with zero period and time before it is returned, so reading
		// creates the entry.
		if (num == -1)
		{
			BuffData buffData = new BuffData
			{
				type = type,
				lastAddedTime = 0,
				lastPeriod = 0
			};
			BuffsData.Add(buffData);
			return buffData;
		}
		return BuffsData[num];
	}

	public void SetCurrency(int value, SoftCurrencyType type = SoftCurrencyType.Stars)
	{
		int num = Currencys.FindIndex((CurrencyData x) => x.type == type);
		// Starting after the first match, later entries of the same type are removed. i-- rechecks
		// the element that shifted into the removed slot.
		for (int i = num + 1; i < Currencys.Count; i++)
		{
			if (Currencys[i].type == type)
			{
				Currencys.RemoveAt(i--);
			}
		}
		// With no existing entry nothing is set; SetAndAddCurrency appends one instead.
		if (num != -1)
		{
			Currencys[num] = new CurrencyData
			{
				type = type,
				value = value
			};
		}
	}

	public void SetAndAddCurrency(int value, SoftCurrencyType type = SoftCurrencyType.Stars)
	{
		if (!HasCurrency(type))
		{
			Currencys.Add(new CurrencyData
			{
				type = type,
				value = value
			});
		}
		else
		{
			SetCurrency(value, type);
		}
	}

	public bool IsRewardRecieved(string id)
	{
		return RecievedRewards.Contains(id);
	}

	public void RewardRecieved(string id)
	{
		// Repeating a reward id leaves a single record.
		if (!RecievedRewards.Contains(id))
		{
			RecievedRewards.Add(id);
		}
	}
}
