/*
 * Tracks a pack of safes that the player opens by completing levels. Each completed level adds one
 * key and moves to the next level in the current safe's sequence. Once enough keys are collected
 * the safe becomes Unlocked, it is then Opened, and when it is Devastated its reward mail is sent
 * and the next safe becomes Locked. After the last safe, a new pack is created. A static list of
 * already chosen level numbers, cleared for each new pack, makes the random level sequences of the
 * safes in one pack avoid repeating levels while enough levels remain. OnChangeProgress fires
 * after each state change and after ApplySaves.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;

public class SafesController
{
	public class Safe
	{
		public SafeState State;
		
		private SafeSettings _settings;

		private List<int> _levelsSeq;
		
		public Safe(SafeSettings settings)
		{
			_settings = settings;

			_levelsSeq = new List<int>();
			this.GenerateLevelsSeq();
		}

		public bool IsActive {
			get {
				// True for Locked, Unlocked and Opened.
				return (this.State != SafeState.NotAvailable)
					&& (this.State != SafeState.Devastated);
			}
		}
		
		public string RewardMailId {
			get { return _settings.RewardMailId; }
		}

		public int UnlockKeysAmount {
			get { return _settings.KeysAmount; }
		}

		public List<int> LevelsSeq {
			get { return _levelsSeq; }
			set { _levelsSeq = value; }
		}

		/// <summary>
		/// Explicit level numbers in the settings take precedence. Only an empty list leads to
		/// random generation, with one level per key.
		/// </summary>
		private void GenerateLevelsSeq()
		{
			if(_settings == null) return;

			_levelsSeq.Clear();
			if(_settings.LevelsSeq.Count == 0)
			{
				_levelsSeq.AddRange(
					SafesController.GenRandomLevelSequence(_settings.RandomRangeMin, _settings.RandomRangeMax, _settings.KeysAmount)
					);
			}
			else
			{
				_levelsSeq.AddRange(_settings.LevelsSeq);
			}
		}

		public int GetLevelId(int index)
		{
			if(_levelsSeq != null && index >= 0 && _levelsSeq.Count > index) {
				return _levelsSeq[index];
			}
			return -1;
		}
		public string GetLevelKey(int index)
		{
			if(_levelsSeq != null && index >= 0 && _levelsSeq.Count > index) {
				// For example, level 7 gives "st007".
				return string.Format(RANDOM_LEVEL_FORMAT, _levelsSeq[index]);
			}
			return null;
		}
	}

	public enum SafeState
	{
		NotAvailable,
		Locked,
		Unlocked,
		Opened,
		Devastated
	}

	[Serializable]
	public class SafeSettings
	{
		public int KeysAmount;
		public int RandomRangeMin;
		public int RandomRangeMax;
		public string RewardMailId;
		public List<int> LevelsSeq;
	}

	[Serializable]
	public class SafePackSettings
	{
		public string Id;
		public int Duration;
		public SafeSettings[] SafesSettings;
	}

	/// <summary>
	/// Formats a level number with at least three digits, such as st042.
	/// </summary>
	private const string RANDOM_LEVEL_FORMAT = "st{0:D3}";

	private readonly Regex RANDOM_LEVEL_REGEX = new Regex(@"^st\d{3}");

	public event Action OnChangeProgress;

	private string _currentSafePackId;
	private List<Safe> _safes = new List<Safe>();

	private int _currentSafeNum;
	private int _currentLevelNum;

	private int _collectedKeysAmount;

	private int _createTime;

	public bool IsActive {
		get { return !string.IsNullOrEmpty(_currentSafePackId); }
	}

	public List<Safe> Safes {
		get { return _safes; }
	}

	public string CurrentSafePackId {
		get { return _currentSafePackId; }
	}

	public int CurrentSafeNum {
		get { return _currentSafeNum; }
	}

	public int CurrentLevelNum {
		get { return _currentLevelNum; }
	}

	public Safe CurrentSafe {
		get { return _safes[_currentSafeNum]; }
	}

	public Safe NextSafe {
		get { 
			if(_currentSafeNum + 1 >= _safes.Count) {
				return null;
			}
			return _safes[_currentSafeNum + 1];
		}
	}

	public int CollectedKeysAmount {
		get { return _collectedKeysAmount; }
	}
	
	public int TargetKeysAmount {
		get { return this.CurrentSafe.UnlockKeysAmount; }
	}

	public int CreateTime {
		get { return _createTime; }
	}
	
	public void Start()
	{
		// Starts a pack when none is active, or replaces it when the safe at index 2 is
		// devastated.
		if(!this.IsActive || (_currentSafeNum == 2 && this.CurrentSafe.State == SafeState.Devastated) )
		{
			var safesSettings = ResourceManager.GetSafesSettings();

			if(string.IsNullOrEmpty(_currentSafePackId))
			{
				this.CreateSafes(safesSettings.GetPackByNum(0));
			}
			else
			{
				var nextPackSettings = this.GetNextSafePackSettings();
				if(nextPackSettings != null) {
					this.CreateSafes(nextPackSettings);
				}
			}

			InvokeChangeProgress();
		}
	}

	public void CreateSafes(SafePackSettings packSettings)
	{
		_safes = new List<Safe>();
		_currentSafePackId = packSettings.Id;

		// Cleared before the safes are constructed so that the level exclusion applies only within
		// this pack.
		SafesController._takedLevelNums.Clear();

		foreach(var safeSettings in packSettings.SafesSettings) {
			_safes.Add(new Safe(safeSettings));
		}

		_currentSafeNum = 0;
		_currentLevelNum = 0;
		_collectedKeysAmount = 0;
		// Only the first safe starts Locked; the others keep their default NotAvailable state
		// until they are reached.
		_safes[_currentSafeNum].State = SafeState.Locked;

		_createTime = DateTimeUtils.GetCurrentTime();
	}

	public string GetCurrentLevelKey() 
	{
		var safe = _safes[_currentSafeNum];

		if(safe != null) {
			return safe.GetLevelKey(_currentLevelNum);
		}
		return null;
	}

	public int GetCurrentLevelId()
	{
		var safe = _safes[_currentSafeNum];
		
		if(safe != null) {
			return safe.GetLevelId(_currentLevelNum);
		}
		return -1;
	}

	public List<MailRewardBase> GetCurrentSafeRewardsInfo()
	{
		var safe = _safes[_currentSafeNum];
		var mail = GameController.Instance.MailSystem.GetMailById (safe.RewardMailId);

		if (mail != null) {
			return mail.Rewards;
		}

		return null;
	}

	public bool CanOpenCurrentSafe()
	{
		// Both conditions must hold. For example, with KeysAmount 3, the third
		// CompleteCurrentLevel call unlocks the safe and this returns true.
		return (this.CurrentSafe.State == SafeState.Unlocked) && (this.CollectedKeysAmount >= this.TargetKeysAmount);
	}

	public bool CanDevastateCurrentSafe()
	{
		return (this.CurrentSafe.State == SafeState.Opened);
	}

	public void CompleteCurrentLevel()
	{
		var safe = _safes[_currentSafeNum];

		if(safe != null) {
			_collectedKeysAmount++;
			_currentLevelNum++;

			// Keys keep counting past the target, and the state is set to Unlocked again on each
			// extra completion.
			if(_collectedKeysAmount >= safe.UnlockKeysAmount)
			{
				this.ChangeSafeState(this.CurrentSafe, SafeState.Unlocked);
			}

			InvokeChangeProgress();
		}
	}

	public void OpenCurrentSafe()
	{
		var safe = _safes[_currentSafeNum];
		
		if(safe != null) {
			this.ChangeSafeState(this.CurrentSafe, SafeState.Opened);
			// Keys are reset here, but the level index is reset only when the safe is devastated.
			_collectedKeysAmount = 0;
			InvokeChangeProgress();
		}
	}

	public void DevastateCurrentSafe()
	{
		var safe = _safes[_currentSafeNum];
		
		if(safe != null) {
			// The reward mail is sent before the controller moves to the next safe, so it belongs
			// to the safe being devastated.
			GameController.Instance.AddMail(safe.RewardMailId);

			this.ChangeSafeState(this.CurrentSafe, SafeState.Devastated);

			_currentLevelNum = 0;
			_currentSafeNum++;
			// Moving past the last safe starts a new pack through CreateSafes, which also resets
			// the level index and the key count.
			if(_currentSafeNum >= _safes.Count)
			{
				this.CreateSafes(this.GetNextSafePackSettings());
			}
			else
			{
				this.ChangeSafeState(this.CurrentSafe, SafeState.Locked);
			}

			InvokeChangeProgress();
		}
	}

	private SafePackSettings GetNextSafePackSettings()
	{
		var safesSettings = ResourceManager.GetSafesSettings();
		
		// Always returns the pack at number 0 from the settings.
		var nextPackSettings = safesSettings.GetPackByNum(0);
		
		return nextPackSettings;
	}

	private void ChangeSafeState(Safe safe, SafeState state)
	{
		safe.State = state;
	}

	private void InvokeChangeProgress()
	{
		if(OnChangeProgress != null)	OnChangeProgress();
	}

	public void ApplySaves(SafesData data)
	{
		if(string.IsNullOrEmpty(data.SafePackId))
		{
			return;
		}
		// A different saved pack rebuilds the safes from its settings first. CreateSafes also
		// overwrites the creation time and the counters, which is why the saved values are applied
		// after it.
		if(_currentSafePackId != data.SafePackId)
		{
			_currentSafePackId = data.SafePackId;
			
			var safesSettings = ResourceManager.GetSafesSettings();
			
			this.CreateSafes(safesSettings.GetPackById(_currentSafePackId));
		}
		
		_currentSafeNum = data.SafeNum;
		_currentLevelNum = data.LevelNum;
		_collectedKeysAmount = data.CollectedKeys;
		_createTime = data.CreateTime;
		
		// Both loops stop at the shorter of the two lists, so extra saved entries or extra safes
		// are left unchanged.
		for (int i = 0; i < _safes.Count && i < data.SafeStates.Count; i++)
		{
			_safes[i].State = data.SafeStates[i];
		}
		
		if(data.SafeLevelSeqs != null)
		{
			for (int i = 0; i < _safes.Count && i < data.SafeLevelSeqs.Count; i++)
			{
				// Saved sequences replace those generated during the rebuild, so a player keeps
				// the same levels after reloading.
				_safes[i].LevelsSeq = data.SafeLevelSeqs[i].Seq;
			}
		}

		this.InvokeChangeProgress();
	}

	/// <summary>
	/// Static and therefore shared by every Safe instance; it accumulates level numbers until the
	/// next CreateSafes call clears it.
	/// </summary>
	private static List<int> _takedLevelNums = new List<int> ();

	private static int[] GenRandomLevelSequence(int min, int max, int count)
	{
		// The range excludes max. For example, min 1 and max 6 gives the values 1 to 5. Max must
		// not be below min.
		int[] levNums = new int[max-min];
		for(int i = 0; i < levNums.Length; i++) {
			levNums[i] = min + i;
		}

		// Generate unique sequence from available rande
		int LN = levNums.Length;
		int switcher = 0, value = 0;
		// Each position is swapped with a random position anywhere in the array.
		for (int i = 0; i < LN; i++) {
			switcher = UnityEngine.Random.Range(0, LN);
			value = levNums[i];
			levNums[i] = levNums [switcher];
			levNums[switcher] = value;
		}

		// 移动已被选择的元素到sequence尾部
		int N = levNums.Length - 1;
		int pos = N;
		// Scans from the end, swapping each taken number into pos and moving pos down, so taken
		// numbers collect at the tail. For example, [3,2,5,1,4] with 2 and 4 already taken becomes
		// [3,1,5,2,4], and a count of 3 keeps [3,1,5].
		for(; N >= 0; N--) // O(array.length)
		{
			if(_takedLevelNums.Contains (levNums [N]))
			{
				if(N != pos)
				{
					value= levNums [N];
					levNums [N] = levNums [pos];
					levNums [pos] = value;
				}
				pos--;
			}
		}

		// Cut level list to [KeysAmount]
		Array.Resize(ref levNums, count);

		// Mark levels as taken
		_takedLevelNums.AddRange(levNums);

		return levNums;
	}
}
