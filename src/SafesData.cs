/*
 * Save snapshot of the safes feature. Update copies the pack id, creation time, key count, and
 * safe and level numbers, plus each safe's state and level sequence, from the safes controller.
 * Apply hands the whole object back to the controller's ApplySaves, and both methods do nothing
 * when no controller exists.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
[System.Serializable]
[DataContract]
public class SafesData : BaseData
{
	[DataMember(Name = "1")]
	public string SafePackId;
	[DataMember(Name = "2")]
	public int CreateTime;
	[DataMember(Name = "3")]
	public int CollectedKeys;
	[DataMember(Name = "4")]
	public int SafeNum;
	[DataMember(Name = "5")]
	public int LevelNum;
	[DataMember(Name = "6")]
	public List<SafesController.SafeState> SafeStates;
	[DataMember(Name = "7")]
	public List<SafeLevelSeq> SafeLevelSeqs;
	[System.Serializable]
	[DataContract]
	public class SafeLevelSeq
	{
		[DataMember(Name = "1")]
		public List<int> Seq;
	}
	public SafesData()
	{
	}
	public override void Update()
	{
		SafesController safesController = MonoSingleton<GameController>.Instance.SafesController;
		if (safesController == null)
		{
			return;
		}
		SafePackId = safesController.CurrentSafePackId;
		CreateTime = safesController.CreateTime;
		CollectedKeys = safesController.CollectedKeysAmount;
		SafeNum = safesController.CurrentSafeNum;
		LevelNum = safesController.CurrentLevelNum;
		// Both lists are built from the same Safes list in order, so index i of SafeStates and of
		// SafeLevelSeqs describes the same safe.
		SafeStates = safesController.Safes.ConvertAll((SafesController.Safe x) => x.State);
		SafeLevelSeqs = safesController.Safes.ConvertAll(delegate(SafesController.Safe x)
		{
			SafeLevelSeq safeLevelSeq = new SafeLevelSeq();
			safeLevelSeq.Seq = x.LevelsSeq;
			return safeLevelSeq;
		});
	}
	public override void Apply()
	{
		SafesController safesController = MonoSingleton<GameController>.Instance.SafesController;
		if (safesController == null)
		{
			return;
		}
		safesController.ApplySaves(this);
	}
}
