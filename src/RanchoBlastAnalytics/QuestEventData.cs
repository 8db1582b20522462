using System;

namespace RanchoBlastAnalytics
{
	/// <summary>
	/// What the analytics keep about a started quest: its id, the currency spent to pass it, the
	/// skin chosen while it ran and whether it unlocked a location.
	/// </summary>
	public class QuestEventData : ICloneable
	{
		public string Id;
		public SoftCurrencyType CurrencyTypeForPass;
		public int SpentCurrencyForPass;
		public string SelectedSkinId;
		public bool LocationUnlocked;

		public object Clone()
		{
			return MemberwiseClone();
		}
	}
}
