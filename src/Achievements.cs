/*
 * Tracks player achievements. Game events and purchases reach the Track* methods, which turn them
 * into added or bit-mask progress on Achievement objects. These are created on first use from the
 * settings list and the saved progress entries. Whenever its raw progress changes, an Achievement
 * recomputes its tier index, clamps its progress, marks itself complete and reports completion to
 * the platform service; its OnUpdate event writes it back into the saved progress list. When a
 * change completes an achievement or reaches a new tier, OnAchievementUnlocked shows a popup at
 * once or queues it for a coroutine that waits for cutscenes and the open popup, then mails the
 * tier rewards. A parallel set of test achievements, held only in memory, can gather the same
 * events and later overwrite the saved progress.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.Cutscene;
using Assets.Scripts.Core;
using Match3Engine;
using Shop;
using UnityEngine;

/// <summary>
/// Init subscribes to session and match events and builds every achievement; the static helpers
/// below return empty results when no instance exists.
/// </summary>
public class Achievements : MonoSingleton<Achievements>
{
    public static bool blockGetReward = false;
	
    /// <summary>
    /// Selects how TrackAchievementData reads its string: Default only completes the one-shot
    /// Cidermania achievement, Amount parses an integer to add, and Index parses a bit position to
    /// set.
    /// </summary>
    public enum TrackDataType
    {
        Default,
        Amount,
        Index       // Only for bit achievements. Track achievement progress by bit index achievement.data.index
    }

    /// <summary>
    /// Bit mask of the bomb kinds exploded during the current level; OnBlastLevelStart sets it to 0
    /// and TrackExplodeBomb ORs in the flags below.
    /// </summary>
    private int _usedBoosters = -1;
    private const int BombLine = 1;
    private const int BombCross = 2;
    private const int BombTornado = 4;
    private const int BombCannon = 8;
    /// <summary>
    /// Union of the four flags above, 1|2|4|8 = 15.
    /// </summary>
    private const int MainBoosters = 15;

    /// <summary>
    /// Shop categories whose items count as clothes for the GetClothesKatie achievement.
    /// </summary>
    private static string[] KatieClothes = new string[]{ "KatieHats", "KatieShoes", "KatieOverdress", "KatieAccessories" };

    /// <summary>
    /// Raised at the end of ResetProgress, after the dictionaries and queue have been rebuilt.
    /// </summary>
    public static event Action OnAchievementsReset;

    /// <summary>
    /// Raised on every update of a saved achievement, after WriteAchivementToStorage has stored it,
    /// because the two handlers are attached in that order.
    /// </summary>
    public static event Action<Achievement> OnChangeAchievementProgress;

    /// <summary>
    /// Raised when a progress change completes an achievement or moves it to a later tier; Init
    /// attaches the popup handler first and the reward handler second.
    /// </summary>
    public event Action<Achievement> OnAchievementUnlocked;

#region Static API
    /// <summary>
    /// Returns a new list each call, or an empty list when there is no instance or it has not built
    /// its dictionary.
    /// </summary>
    public static List<Achievement> GetAchievementsList()
    {
        if (MonoSingleton<Achievements>.Instance != null && MonoSingleton<Achievements>.Instance._achievements != null)
        {
            return MonoSingleton<Achievements>.Instance._achievements.Values.ToList<Achievement>();
        }

        return new List<Achievement>();
    }

    /// <summary>
    /// True when any achievement has a reached tier not yet acknowledged through Notify and is
    /// shown in game.
    /// </summary>
    public static bool HasNewAchievements()
    {
        if (MonoSingleton<Achievements>.HasInstance)
        {
            foreach (KeyValuePair<int, Achievement> pair in MonoSingleton<Achievements>.Instance._achievements)
            {
                if (pair.Value.HasNotify)
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Live achievements keyed by the int value of AchievementId, each bound to its saved progress
    /// entry.
    /// </summary>
    private Dictionary<int, Achievement> _achievements;
    /// <summary>
    /// Test copies fed by the Test* methods; no update handlers are attached to them, so nothing
    /// here writes them to storage.
    /// </summary>
    private Dictionary<int, Achievement> _testAchievements;
    /// <summary>
    /// Unlocked achievements whose popup could not be shown yet; PopupsQueueRoutine drains them in
    /// arrival order.
    /// </summary>
    private Queue<Achievement> _deferedQueue;
    /// <summary>
    /// Set while a garden-load action is registered, so only one is added until it runs.
    /// </summary>
    private bool _waitGardenLoad;
    /// <summary>
    /// Handle of the running popup coroutine; null means none is running and a new one may start.
    /// </summary>
    private Coroutine _queueRoutineRef;

    /// <summary>
    /// Counts only achievements shown in game; hidden ones are left out of both totals.
    /// </summary>
    public static int GetAchievementsCount()
    {
        if (MonoSingleton<Achievements>.Instance == null)
            return 0;

        return MonoSingleton<Achievements>.Instance._achievements.Count(
            pair => !pair.Value.Data.IsNotShownInGame
        );
    }

    public static int GetCompletedAchievementsCount()
    {
        if (MonoSingleton<Achievements>.Instance == null)
            return 0;

        return MonoSingleton<Achievements>.Instance._achievements.Count(
            pair => pair.Value.Complete && !pair.Value.Data.IsNotShownInGame
        );
    }

    private static AchievementData[] GetAchievementsDataList()
    {
        return ResourceManager.GetAchievementsSettings().AchievementsList;
    }

    private static AchievementData GetAchievementData(AchievementId Id)
    {
        return Array.Find(GetAchievementsDataList(), x => (x.Id == Id));
    }

    /// <summary>
    /// Mirrors the Amount and Index cases of TrackAchievementData, but for test copies; the Default
    /// case is not handled here.
    /// </summary>
    public void TrackTestAchievementData(AchievementId id, string data, TrackDataType dataType)
    {
        if (dataType == TrackDataType.Amount)
        {
            var achievement = GetOrCreateTestAchievement(id);
            if (achievement.BitProgress)
            {
                if (ResourceManager.GetGeneralSettings().DebugMode2)
                    Debug.LogError("Try add count to BitProgress Test achievement!");
                return;
            }

            int count = 0;
            // A zero count is ignored; a negative count is added as it is.
            Int32.TryParse(data, out count);
            if (count != 0)
                AddTestAchievementProgress(achievement, count);
        }
        else if (dataType == TrackDataType.Index)
        {
            var achievement = GetOrCreateTestAchievement(id);
            if (!achievement.BitProgress)
            {
                if (ResourceManager.GetGeneralSettings().DebugMode2)
                    Debug.LogError("Try set index to non BitProgress Test achievement!");
                return;
            }
            int index = -1;
            Int32.TryParse(data, out index);
            // Only positions 0 to 31 fit in an int; for example the string "5" adds the bit 1 << 5
            // = 32.
            if (index >= 0 && index <= 31)
                AddTestAchievementProgress(achievement, 1 << index);
            else if (ResourceManager.GetGeneralSettings().DebugMode2)
                Debug.LogError("Try set invalid index to BitProgress Test achievement!");
        }
    }

    /// <summary>
    /// Copies the raw progress of every test copy into the matching saved achievement wherever the
    /// two differ.
    /// </summary>
    public void CheckAndFixAllTestedAchievementsProgress()
    {
        DebugHelper.Log("[Achievements.CheckAndFixAllTestedAchievementsProgress] Start", DebugLogType.Achievement);
        // Every key here already exists, so GetOrCreateTestAchievement inside the check does not
        // add to the dictionary being enumerated.
        foreach (var achv in _testAchievements)
            CheckAndFixAchievementProgress((AchievementId)achv.Key);
        DebugHelper.Log("[Achievements.CheckAndFixAllTestedAchievementsProgress] Finish", DebugLogType.Achievement);
    }

    /// <summary>
    /// Test copies start from zero progress instead of from storage; returns null when the id has
    /// no settings entry.
    /// </summary>
    private Achievement GetOrCreateTestAchievement(AchievementId id)
    {
        Achievement achievement;
        if (!_testAchievements.TryGetValue((int)id, out achievement))
        {
            AchievementData data = GetAchievementData(id);
            if (data == null)
                return null;
            achievement = new Achievement(id, 0, false, 0, 0, false, false, data);
            _testAchievements.Add((int)id, achievement);
        }

        return achievement;
    }

    /// <summary>
    /// Same accumulation as AddAchievementProgress, but an unlock is only logged and
    /// OnAchievementUnlocked is not raised, so no popup or mail follows.
    /// </summary>
    private void AddTestAchievementProgress(Achievement achv, int addProgress)
    {
        bool complete = achv.Complete;
        int taskIndex = achv.TaskIndex;

        // A completed achievement takes no further progress; bit achievements OR in the mask, so
        // repeating an index adds nothing.
        if (!achv.Complete)
            if (achv.BitProgress)
                achv.ProgressRaw |= addProgress;
            else
                achv.ProgressRaw += addProgress;

        if ( (!complete && achv.Complete) || taskIndex < achv.TaskIndex)
        {
            if (ResourceManager.GetGeneralSettings().DebugMode2)
                Debug.LogFormat("[Achievements.AddTestAchievementProgress] Complete achivement: {0} Task: {1} ", achv.Id, achv.TaskIndex);
        }
    }

    /// <summary>
    /// The saved achievement is held in testAchv and the test copy in targetAchv. Writing
    /// ProgressRaw runs Update, so a mismatch is saved and broadcast through
    /// OnChangeAchievementProgress, but OnAchievementUnlocked is not raised. Returns true when the
    /// values already matched.
    /// </summary>
    private bool CheckAndFixAchievementProgress(AchievementId id)
    {
        Achievement testAchv = GetOrCreateAchievement(id);
        Achievement targetAchv = GetOrCreateTestAchievement(id);
        bool result = testAchv.ProgressRaw == targetAchv.ProgressRaw;
        if (!result)
        {
            if (ResourceManager.GetGeneralSettings().DebugMode2)
                Debug.LogFormat("CheckAndFixAchievementProgress: {0} progress {1} need be {2}", id, testAchv.Progress, targetAchv.Progress);
            testAchv.ProgressRaw = targetAchv.ProgressRaw;
        }
        return result;
    }

    public void TrackAchievementData(AchievementId id, string data, TrackDataType dataType)
    {
        if (dataType == TrackDataType.Default)
        {
            // Default is handled only for Cidermania; any other id reaches the debug log without
            // changing progress.
            if (id == AchievementId.Cidermania)
            {
                TryCompleteOneShotAchievement(id);
                return;
            }
        }
        else if (dataType == TrackDataType.Amount)
        {
            var achievement = GetOrCreateAchievement(id);
            if (achievement.BitProgress)
            {
                if (ResourceManager.GetGeneralSettings().DebugMode2)
                    Debug.LogError("Try add count to BitProgress achievement!");
                return;
            }

            int count = 0;
            Int32.TryParse(data, out count);
            // A zero count is ignored, so only nonzero amounts can change progress or raise
            // events.
            if (count != 0)
                AddAchievementProgress(id, count);
        }
        else if (dataType == TrackDataType.Index)
        {
            var achievement = GetOrCreateAchievement(id);
            if (!achievement.BitProgress)
            {
                if (ResourceManager.GetGeneralSettings().DebugMode2)
                    Debug.LogError("Try set index to non BitProgress achievement!");
                return;
            }
            int index = -1;
            Int32.TryParse(data, out index);
            // Positions outside 0 to 31 are rejected; "3" adds 1 << 3 = 8 to the mask.
            if (index >= 0 && index <= 31)
            {
                AddAchievementProgress(id, 1 << index);
            }
            else Debug.LogError("Try set invalid index to BitProgress achievement!");
        }

        // Not reached for Cidermania, which returns early.
        if (ResourceManager.GetGeneralSettings().DebugMode)
            Debug.Log("TrackAchievementData:" + data);
    }

    public void TrackTakeBooster(BoosterType type)
    {
    }

    /// <summary>
    /// Ignored once the level logic is finished. Each recognised bomb ORs its flag into the
    /// per-level mask; once all four flags are set, every later recognised bomb in the same level
    /// adds 1 more to UseAllBoosters. For example line, cross, tornado, cannon adds 1 at the cannon
    /// and another at each bomb after it.
    /// </summary>
    public void TrackExplodeBomb(object bomb)
    {
        if (SessionAssistant.logic.IsFinished)
        {
            return;
        }

        if (bomb is Match3Engine.BombLine)
        {
            AddAchievementProgress(AchievementId.Cidermania, 1);

            _usedBoosters |= BombLine;
            if ((_usedBoosters & MainBoosters) == MainBoosters)
            {
                AddAchievementProgress(AchievementId.UseAllBoosters, 1);
            }
        }
        else if (bomb is Match3Engine.BombCross)
        {
            AddAchievementProgress(AchievementId.UseCrossBomb, 1);

            _usedBoosters |= BombCross;
            if ((_usedBoosters & MainBoosters) == MainBoosters)
            {
                AddAchievementProgress(AchievementId.UseAllBoosters, 1);
            }
        }
        else if (bomb is Tornado)
        {
            AddAchievementProgress(AchievementId.UseTornado, 1);

            _usedBoosters |= BombTornado;
            if ((_usedBoosters & MainBoosters) == MainBoosters)
            {
                AddAchievementProgress(AchievementId.UseAllBoosters, 1);
            }
        }
        else if (bomb is CannonBomb)
        {
            //no such achievement
            _usedBoosters |= BombCannon;
            if ((_usedBoosters & MainBoosters) == MainBoosters)
            {
                AddAchievementProgress(AchievementId.UseAllBoosters, 1);
            }
        }

        if (ResourceManager.GetGeneralSettings().DebugMode)
            Debug.Log("TrackExplodeBomb " + bomb.GetType());
    }

    public void TrackBuyLives(int amount = 1)
    {
        AddAchievementProgress(AchievementId.BuyLive, amount);

        if (ResourceManager.GetGeneralSettings().DebugMode)
            Debug.Log("TrackBuyLives " + amount);
    }

    public void TrackBuyBooster(BoosterType type, int amount = 1)
    {
        // Only the three main booster types count; other types are only logged.
        if (type == BoosterType.Bomb_line || type == BoosterType.Bomb_Cross || type == BoosterType.Tornado)
        {
            AddAchievementProgress(AchievementId.BuyBooster, amount);
        }

        if (ResourceManager.GetGeneralSettings().DebugMode)
            Debug.Log("TrackBuyBooster " + type + " " + amount);
    }

    public void TrackBuyCurrencyPack(SoftCurrencyType type, int amount = 1)
    {
        if (type == SoftCurrencyType.Coins)
        {
            AddAchievementProgress(AchievementId.BuyCoins, amount);
        }

        if (ResourceManager.GetGeneralSettings().DebugMode2)
            Debug.LogFormat("TrackBuyCurrencyPack {0} {1}", type, amount);
    }

    public void TrackWinInTheDailyLottery()
    {
        AddAchievementProgress(AchievementId.WinPrize, 1);

        if (ResourceManager.GetGeneralSettings().DebugMode)
            Debug.Log("TrackWinInTheDailyLottery ");
    }

    public void TrackConnectToFacebook()
    {
        AddAchievementProgress(AchievementId.ConnectFacebook, 1);
        
        if (ResourceManager.GetGeneralSettings().DebugMode)
            Debug.Log("TrackConnectToFacebook ");
    }

    public void TrackInviteFriend()
    {
        AddAchievementProgress(AchievementId.InviteFriend, 1);

        if (ResourceManager.GetGeneralSettings().DebugMode)
            Debug.Log("TrackInviteFriend ");
    }

    public void TrackCollectHorseshoe(int amount = 1)
    {
        AddAchievementProgress(AchievementId.CollectHorseshoes, amount);

        if (ResourceManager.GetGeneralSettings().DebugMode)
            Debug.Log("TrackCollectHorseshoe " + amount);
    }

    public void TrackEarnGold(int amount = 1)
    {
        AddAchievementProgress(AchievementId.EarnGold, amount);

        if (ResourceManager.GetGeneralSettings().DebugMode)
            Debug.Log("TrackEarnGold " + amount);
    }

    public void TrackSetCustomLocObject(int amount = 1)
    {
        AddAchievementProgress(AchievementId.SetCustomisedObjects, amount);

        if (ResourceManager.GetGeneralSettings().DebugMode)
            Debug.Log("TrackSetCustomLocObject " + amount);
    }

    public void TrackMatchTiles(int amount = 1)
    {
        AddAchievementProgress(AchievementId.SmoothieMaster, amount);

        if (ResourceManager.GetGeneralSettings().DebugMode)
            Debug.Log("TrackMatchTiles " + amount);
    }

    /// <summary>
    /// Counts a level only when it differs from the last completed level saved, so finishing the
    /// same level twice in a row adds 1 once; the new level is saved before progress is added.
    /// </summary>
    public void TrackLevelComplete(int level)
    {

        if (StorageController.Instance.Progress.LastLevelCompleted != level)
        {
            StorageController.Instance.Progress.LastLevelCompleted = level;

            AddAchievementProgress(AchievementId.CompleteBlast, 1);
            
            if (ResourceManager.GetGeneralSettings().DebugMode)
                Debug.Log("TrackLevelComplete " + level);
        }
    }

    public void TrackBuyNewCloth(string itemKey)
    {
        List<ShopItem> shopItems = null;

        // Stops at the first category containing the key, so one item adds at most 1.
        foreach (var shopCategory in KatieClothes)
        {
            shopItems = MonoSingleton<ShopController>.Instance.GetShopItems(shopCategory);

            if (shopItems != null && shopItems.FindIndex(x => x.key == itemKey) != -1)
            {
                AddAchievementProgress(AchievementId.GetClothesKatie, 1);

                if (ResourceManager.GetGeneralSettings().DebugMode)
                    Debug.Log("TrackGetNewKatieCloth ");

                break;
            }
        }
    }
    public void TrackGameStart()
    {
    }
    /// <summary>
    /// Sets rather than adds progress, for every threshold the streak reaches: a streak of 12 sets
    /// the 10 and 5 achievements to 12. MainBoosters is 15, so the second check is the 15-level
    /// threshold.
    /// </summary>
    public void TrackLevelWithOutFail(int winningStreak)
    {
        if (winningStreak >= 20)
            SetAchievementProgress(AchievementId.Complete20LevelWithOutFail, winningStreak);
        if (winningStreak >= MainBoosters)
            SetAchievementProgress(AchievementId.Complete15LevelWithOutFail, winningStreak);
        if (winningStreak >= 10)
            SetAchievementProgress(AchievementId.Complete10LevelWithOutFail, winningStreak);
        if (winningStreak >= 5)
            SetAchievementProgress(AchievementId.Complete5LevelWithOutFail, winningStreak);
        DebugHelper.Log("TrackLevelWithOutFail " + winningStreak, DebugLogType.Achievement);
    }
    public void TrackUnlockBooster(BoosterType type)
    {
        // Booster types other than these three add nothing and are only logged.
        switch (type)
        {
            case BoosterType.Bomb_line:
                AddAchievementProgress(AchievementId.UnlockBoosterBombLine, 1);
                break;
            case BoosterType.Bomb_Cross:
                AddAchievementProgress(AchievementId.UnlockBoosterBombCross, 1);
                break;
            case BoosterType.Tornado:
                AddAchievementProgress(AchievementId.UnlockBoosterTornado, 1);
                break;
        }
        DebugHelper.Log("TrackUnlockBooster " + type.ToString(), DebugLogType.Achievement);
    }
    public void TrackRestoreLocation(int locationIndex)
    {
        // Only indices 1 to 3 map to an achievement; any other index is only logged.
        switch (locationIndex)
        {
            case 1:
                AddAchievementProgress(AchievementId.RestoreLocation1, 1);
                break;
            case 2:
                AddAchievementProgress(AchievementId.RestoreLocation2, 1);
                break;
            case 3:
                 AddAchievementProgress(AchievementId.RestoreLocation3, 1);
                break;
        }
        DebugHelper.Log("TrackRestoreLocation " + locationIndex, DebugLogType.Achievement);
    }
#endregion

    /// <summary>
    /// ResetProgress runs after the event subscriptions and before the unlock handlers are
    /// attached, so loading saved achievements raises no popup or mail.
    /// </summary>
    protected override void  Init()
    {
        base.Init();

        SessionAssistant.OnSessionStart += OnBlastLevelStart;
        SlotForChip.OnMatchTiles += TrackMatchTiles;

        ResetProgress();

        OnAchievementUnlocked += OpenAchievementUnlockedPopup;
        OnAchievementUnlocked += RewardAchievement;
    }

    /// <summary>
    /// Mails the reward of every tier reached and not yet rewarded.
    /// </summary>
    private void RewardAchievement(Achievement achv)
    {
        // Each Reward mails Tasks[Rewards] and advances Rewards, so reaching tiers 1 and 2 in one
        // change mails both in order.
        while (achv.HasRewards)
            achv.Reward();
    }

    /// <summary>
    /// Stops the popup coroutine and drops queued popups and test copies, then rebuilds every
    /// achievement from the settings list and the saved entries. Saved progress itself is kept; a
    /// missing entry is added with defaults.
    /// </summary>
    public void ResetProgress()
    {
        StopAllCoroutines();
        // StopAllCoroutines ends PopupsQueueRoutine before it clears its own handle, so the handle
        // is cleared here.
        _queueRoutineRef = null;
        _achievements = new Dictionary<int, Achievement>();
        _testAchievements = new Dictionary<int, Achievement>();
        _deferedQueue = new Queue<Achievement>();

        AchievementData[] achvs = GetAchievementsDataList();
        foreach (AchievementId a in achvs.Select(x => x.Id))
            GetOrCreateAchievement(a);
        
        EventHelper.SafeCall(OnAchievementsReset);
    }

    /// <summary>
    /// The events are static, so they would keep calling this instance after it is destroyed unless
    /// removed here.
    /// </summary>
    protected override void OnDestroy()
    {
        base.OnDestroy();

        SessionAssistant.OnSessionStart -= OnBlastLevelStart;
        SlotForChip.OnMatchTiles -= TrackMatchTiles;
    }

    /// <summary>
    /// Snapshots complete and tier before the change and raises OnAchievementUnlocked on a new
    /// completion or a higher tier. With targets 10 and 50, progress 8 plus 5 gives 13, TaskIndex
    /// goes from 0 to 1 and the event fires although the achievement is not complete.
    /// </summary>
    private void AddAchievementProgress(AchievementId id, int addProgress)
    {
        Achievement achv = GetOrCreateAchievement(id);

        bool complete = achv.Complete;
        int taskIndex = achv.TaskIndex;

        if (!achv.Complete)
            if (achv.BitProgress)
                achv.ProgressRaw |= addProgress;
            else
                achv.ProgressRaw += addProgress;

        if ((!complete && achv.Complete) || taskIndex < achv.TaskIndex)
        {
            if (OnAchievementUnlocked != null) OnAchievementUnlocked(achv);
        }
    }

    /// <summary>
    /// Assigns the value outright while not complete; a lower value is written too, but TaskIndex
    /// never goes down.
    /// </summary>
    private void SetAchievementProgress(AchievementId id, int progress)
    {
        Achievement achv = GetOrCreateAchievement(id);
        
        bool complete = achv.Complete;
        int taskIndex = achv.TaskIndex;

        if (!achv.Complete)
            achv.ProgressRaw = progress;

        if ((!complete && achv.Complete) || taskIndex < achv.TaskIndex)
        {
            if (OnAchievementUnlocked != null)
                OnAchievementUnlocked(achv);
        }
    }

    /// <summary>
    /// Replaces the saved entry with the same id, or appends one when none exists.
    /// </summary>
    private void WriteAchivementToStorage(Achievement achv)
    {
        int index = StorageController.Instance.Progress.Achievements.FindIndex(x => 
        x.id == achv.Id);
        ProgressData.AchievementData data = new ProgressData.AchievementData
        {
            id = achv.Id,
            progress = achv.ProgressRaw,
            complete = achv.Complete,
            rewards = achv.Rewards,
            notices = achv.Notices,
            sendToGooglePlayGameService = achv.SendToGooglePlayGameService,
            sendToIOSGameCenter = achv.SendToIOSGameCenter
        };

        if (index == -1)
            StorageController.Instance.Progress.Achievements.Add(data);
        else
            StorageController.Instance.Progress.Achievements[index] = data;
    }

    private void InvokeAchievementChangeProgress(Achievement achv)
    {
        if (Achievements.OnChangeAchievementProgress != null)
            Achievements.OnChangeAchievementProgress(achv);
    }

    /// <summary>
    /// Starts each level with no bomb kinds recorded.
    /// </summary>
    private void OnBlastLevelStart()
    {
         _usedBoosters = 0;
    }

    /// <summary>
    /// Clears the wait flag, then starts the queue after a 2-second delay unless a routine is
    /// already running.
    /// </summary>
    private void ProcessPopupsQueueOnGardenLoad()
    {
        _waitGardenLoad = false;

        if (_queueRoutineRef == null)
            _queueRoutineRef = StartCoroutine(PopupsQueueRoutine(2f));
    }

    public void ProcessPopupsQueue()
    {
        if (_queueRoutineRef == null)
            _queueRoutineRef = StartCoroutine(PopupsQueueRoutine());
    }

    /// <summary>
    /// Waits one frame and quits if nothing is queued. Otherwise it shows queued popups one at a
    /// time: it waits while ActionManager reports IsRunning or IsFUERunning, and while the popup
    /// window is open it waits for it to close plus 0.1 s before dequeuing the next. If the window
    /// is not found, entries are dequeued without being shown.
    /// </summary>
    private IEnumerator PopupsQueueRoutine(float delay = 0f)
    {
        yield return null;

        if (_deferedQueue.Count == 0)
        {
            _queueRoutineRef = null;
            yield break;
        }

        if (delay > 0f)
            yield return new WaitForSeconds(delay);

        ActionManager ca = MonoSingleton<ActionManager>.Instance;
        UIAchievementUnlockedPopup achvPopup = UIMainController.Instance.GetWindow<UIAchievementUnlockedPopup>("AchievementUnlockedPopup");

        while (_deferedQueue.Count > 0)
        {
            //Пропата0 ждем конца cutscene
            if (ca != null)
                if (ca.IsRunning || ca.IsFUERunning)
                    yield return new WaitWhile(() => { return ca.IsRunning || ca.IsFUERunning; });
            //Пропата0 ждем закрытия попапа
            if (achvPopup && !achvPopup.IsWindowCompletelyClosed())
            {
                yield return new WaitUntil(() => { return achvPopup.IsWindowCompletelyClosed(); });
                yield return new WaitForSeconds(0.1f);
            }
            else
            {
                Achievement achv = _deferedQueue.Dequeue();
                
                if (achvPopup)
                {
                    achvPopup.SetData(achv);
                    achvPopup.OpenPopup();
                }
            }
        }

        // Cleared on finishing so the next ProcessPopupsQueue call can start a new routine.
        _queueRoutineRef = null;
    }

    /// <summary>
    /// Hidden achievements never get a popup. In Level_scene with quests in the local saves, the
    /// popup opens at once unless the window is open or an action is running, in which case it is
    /// queued and the queue started. In Level_scene without quests, it is only queued. In any other
    /// scene it is queued until the garden-load action runs.
    /// </summary>
    private void OpenAchievementUnlockedPopup(Achievement achv)
    {
        if (achv.Data.IsNotShownInGame)
        {
            return;
        }
        if (SceneLoader.GetActiveScene().name == "Level_scene")
        {
            bool isGarden = false;
            if (GlobalStorageController.Instance.LocalStorage.GetLocalSaves(false) != null)
            {
                // Having any quest in the local saves is what sets isGarden.
                isGarden = GlobalStorageController.Instance.LocalStorage.GetLocalSaves(false).questData.quests.Count > 0;
            }

            if (isGarden)
            {
                UIAchievementUnlockedPopup achvPopup = UIMainController.Instance.GetWindow<UIAchievementUnlockedPopup>("AchievementUnlockedPopup");
                ActionManager ca = MonoSingleton<ActionManager>.Instance;
                
                if (!achvPopup.IsWindowCompletelyClosed() || ca.IsRunning || ca.IsFUERunning)
                {
                    _deferedQueue.Enqueue(achv);
                    ProcessPopupsQueue();
                }
                else
                    achvPopup.SetData(achv).OpenPopup();
            }
            else
            {
                // Queued without starting the coroutine; it waits for a later ProcessPopupsQueue
                // or garden-load call.
                _deferedQueue.Enqueue(achv);
            }
        }
        else
        {
            _deferedQueue.Enqueue(achv);
            // The flag stops a second registration while one is still pending.
            if (!_waitGardenLoad)
            {
                _waitGardenLoad = true;
                GameController.Instance.AddActionOnGardenLoad(ProcessPopupsQueueOnGardenLoad);
            }
        }
    }

    /// <summary>
    /// Creates the achievement on first request from its settings entry and its saved entry, and
    /// returns null when the settings list has no such id.
    /// </summary>
    public Achievement GetOrCreateAchievement(AchievementId id)
    {
        Achievement achievement;
        if (!_achievements.TryGetValue((int)id, out achievement))
        {
            AchievementData data = GetAchievementData(id);
            if (data == null)
                return null;


            int indexInStorage = StorageController.Instance.Progress.Achievements.FindIndex(x =>
                    x.id == id);
            if (indexInStorage == -1)
            {
                // A default entry is appended so that every live achievement has a storage slot to
                // read from and write back to.
                StorageController.Instance.Progress.Achievements.Add(new ProgressData.AchievementData { id = id });
                indexInStorage = StorageController.Instance.Progress.Achievements.Count - 1;
            }

            ProgressData.AchievementData a = StorageController.Instance.Progress.Achievements[indexInStorage];
            
            achievement = new Achievement(id, 
                                                a.progress, 
                                                a.complete, 
                                                a.rewards, 
                                                a.notices, 
                                                a.sendToGooglePlayGameService, 
                                                a.sendToIOSGameCenter, 
                                                data);
            // Each update is saved and then broadcast; a successful platform send is saved so it
            // is not repeated.
            achievement.OnUpdate += WriteAchivementToStorage;
            achievement.OnUpdate += InvokeAchievementChangeProgress;
            achievement.OnSend += WriteAchivementToStorage;
            _achievements.Add((int)id, achievement);
        }
        return achievement;
    }

    /// <summary>
    /// Only a non-incremental achievement that is not complete returns to 0; its tier index is not
    /// lowered.
    /// </summary>
    public void TryResetAchievement(AchievementId id)
    {
        Achievement achivement = GetOrCreateAchievement(id);
        if (!achivement.Complete && !achivement.Incremental)
            achivement.ProgressRaw = 0;
    }

    /// <summary>
    /// A non-one-shot id is only reported in debug mode; 1 is added regardless.
    /// </summary>
    public void TryCompleteOneShotAchievement(AchievementId id)
    {
        Achievement achv = GetOrCreateAchievement(id);
        if (!achv.IsOneShot && ResourceManager.GetGeneralSettings().DebugMode)
            Debug.LogError("Try to complete not OneShot achievement!");
        AddAchievementProgress(id, 1);
    }

   public void TryAddAchievementProgress(AchievementId id, int addProgress)
   {
        AddAchievementProgress(id, addProgress);
   }

    [Serializable]
    public class AchievementData
    {
        [HideInInspector]
        public string Name;
        public AchievementId Id;
        public string GplayId;
        public string IosId;
        public string IconName;
        public bool Incremental;
        public bool BitProgress;
        public AchievementCup Cup;
        /// <summary>
        /// Read in order by ComputeState, which advances past each task whose Target the progress
        /// reaches; the last Target marks completion, and for bit achievements targets are clamped
        /// to 1..31.
        /// </summary>
        public AchievementTask[] Tasks;
        public bool IsNotShownInGame;
    }

    [Serializable]
    public class AchievementTask
    {
        public int Target;
        /// <summary>
        /// Mail sent by Reward when this tier is rewarded.
        /// </summary>
        public string MailRewardId;
    }

    /// <summary>
    /// Runtime state of one achievement. Its tier index is rebuilt from progress by ComputeState,
    /// not stored; Rewards and Notices count how many reached tiers have been mailed and
    /// acknowledged.
    /// </summary>
    public class Achievement
    {
        public AchievementId Id { get; private set; }

        /// <summary>
        /// For bit achievements this is the number of set bits in the mask; a raw value of 0b1011
        /// gives 3.
        /// </summary>
        public int Progress
        {
            get { return BitProgress ? BitSetCount(_progress): _progress; }
        }

        /// <summary>
        /// The setter runs Update only when the value changes, so setting the same value again
        /// neither saves nor raises events.
        /// </summary>
        internal int ProgressRaw
        {
            get { return _progress; }
            set
            {
                if (_progress != value)
                {
                    _progress = value;
                    Update();
                }
            }
        }

        public bool Complete
        {
            get { return _complete; }
        }

        /// <summary>
        /// Requires the tier index to have passed every task as well as the complete flag.
        /// </summary>
        public bool CompleteAll
        {
            get { return _complete && _taskIndex == TaskCount; }
        }

        /// <summary>
        /// Target of the next unreached tier, or of the last tier once all have been passed.
        /// </summary>
        public int TaskTarget
        {
            get { return _taskTarget; }
        }

        public int TaskIndex
        {
            get { return _taskIndex; }
        }

        public int Rewards
        {
            get { return _rewards; }
        }

        public int Notices
        {
            get { return _notices; }
        }

        public bool SendToGooglePlayGameService
        {
            get { return _isSendToGooglePlayGameService; }
        }

        public bool SendToIOSGameCenter
        {
            get { return _isSendToIOSGameCenter; }
        }

        public int TaskCount
        {
            get { return _data == null ? 0 : _data.Tasks.Length; }
        }

        public bool Incremental
        {
            get { return _data != null && _data.Incremental; }
        }

        public bool BitProgress
        {
            get { return _data != null && _data.BitProgress; }
        }

        /// <summary>
        /// True only for a single task whose target is 1.
        /// </summary>
        public bool IsOneShot
        {
            get { return TaskCount == 1 && TaskTarget == 1; }
        }

        /// <summary>
        /// True while some reached tier has not been mailed; Reward closes the gap one tier at a
        /// time.
        /// </summary>
        public bool HasRewards
        {
            get { return _rewards < _taskIndex; }
        }

        /// <summary>
        /// Same gap for acknowledgements, but never for hidden achievements.
        /// </summary>
        public bool HasNotify
        {
            get { return _notices < _taskIndex && _data.IsNotShownInGame != true; }
        }

        public AchievementData Data
        {
            get { return _data; }
        }

        private int _progress;
        private int _taskTarget;
        /// <summary>
        /// Number of tiers reached; only ComputeState changes it, and only upward.
        /// </summary>
        private int _taskIndex;
        private int _rewards;
        private int _notices;
        private bool _complete;
        private bool _isSendToGooglePlayGameService;
        private bool _isSendToIOSGameCenter;

        private AchievementData _data;

        /// <summary>
        /// ComputeState runs with the saved values, so the tier index is rebuilt at load, and an
        /// achievement whose saved progress reaches the final target is marked complete then.
        /// </summary>
        public Achievement(AchievementId id, 
                           int progress, 
                           bool complete, 
                           int rewards, 
                           int notices, 
                           bool sendToGooglePlayGameService,
                           bool sendToIOSGameCenter,
                           AchievementData data)
        {
            Id = id;
            _progress = progress;
            _complete = complete;
            _rewards = rewards;
            _notices = notices;
            _data = data;
            _isSendToGooglePlayGameService = sendToGooglePlayGameService;
            _isSendToIOSGameCenter = sendToIOSGameCenter;
            ComputeState();
        }

        public event Action<Achievement> OnUpdate;

        public event Action<Achievement> OnSend;

        /// <summary>
        /// Does nothing when every reached tier is already rewarded.
        /// </summary>
        public void Reward()
        {
            if (_rewards >= _taskIndex)
                return;
            if (ResourceManager.GetGeneralSettings().DebugMode)
                Debug.Log("RecieveRewards " + Id);
            // Mails the reward of the oldest unmailed tier, since _rewards indexes Tasks from 0.
            MonoSingleton<GameController>.Instance.AddMail(_data.Tasks[_rewards].MailRewardId);
            ++_rewards;

            if (OnUpdate != null)
                OnUpdate(this);
        }

        /// <summary>
        /// Moves the acknowledged count up by one reached tier and saves through OnUpdate.
        /// </summary>
        public void Notify()
        {
            if (_notices >= _taskIndex)
                return;

            if (ResourceManager.GetGeneralSettings().DebugMode)
                Debug.Log("NotifyAboutReward " + Id);
            
            ++_notices;

            if (OnUpdate != null)
                OnUpdate(this);
        }

        /// <summary>
        /// Mail of the next unreached tier, or null once every tier is reached.
        /// </summary>
        public string GetTargetRewardMailId()
        {
            if (TaskIndex < TaskCount)
                return _data.Tasks[TaskIndex].MailRewardId;
            return null;
        }

        public void Update()
        {
            ComputeState();
            
            if (OnUpdate != null)
                OnUpdate(this);
        }

        /// <summary>
        /// Advances _taskIndex past every tier the progress reaches, clamps progress to the final
        /// target, and completes once progress equals it. With targets 10, 50, 100: progress 60
        /// gives index 2 and target 100; progress 120 passes all three, leaving index 3, target
        /// 100, progress 100 and the complete flag set.
        /// </summary>
        private void ComputeState()
        {
            if (_data.Tasks.Length > 0)
            {
                int taskCount = _data.Tasks.Length;
                int finalTarget = _data.Tasks[taskCount - 1].Target; 
                if (BitProgress)
                    finalTarget = Mathf.Clamp(finalTarget, 1, 31);
                while (_taskIndex < taskCount)
                {
                    _taskTarget = _data.Tasks[_taskIndex].Target;
                    if (BitProgress)
                        _taskTarget = Mathf.Clamp(_taskTarget, 1, 31);

                    if (Progress < _taskTarget)
                        break;
                    ++_taskIndex;
                } 
                // In bit mode this compares and writes the counted value, not the mask.
                if (Progress > finalTarget)
                    _progress = finalTarget;
                // Completion and the platform send happen only once, because _complete is never
                // cleared here.
                if (!_complete && Progress == finalTarget)
                {
                    _complete = true;
                    if (IsNeedSendAchievement())
                        SocialServices.TrySendCompleteAchievement(_data, OnSendAchievement);
                }
            }
        }

        private int CalcBitProgress(int raw)
        {   
            return BitSetCount(_taskTarget & raw);
        }

        /// <summary>
        /// Counts set bits by summing them in pairs, then nibbles, bytes and halves. For 11
        /// (0b1011) the pair step yields 0b0110 (counts 1 and 2) and the nibble step 2 + 1 = 3.
        /// </summary>
        private int BitSetCount(int x)
        {
            x -= ((x >> 1) & 0x55555555);
            x = (x & 0x33333333) + ((x >> 2) & 0x33333333);
            x = (x + (x >> 4)) & 0x0F0F0F0F;
            x += (x >> 8);
            x += (x >> 16);
            // Six bits hold any count from 0 to 32.
            return (x & 0x0000003F);
        }

        /// <summary>
        /// Records the result for the current platform; OnSend is raised only on success, so only a
        /// successful send is saved.
        /// </summary>
        private void OnSendAchievement(bool success)
        {
            switch (Application.platform)
            {
                case RuntimePlatform.Android:
                    _isSendToGooglePlayGameService = success;
                    break;
                case RuntimePlatform.IPhonePlayer:
                    _isSendToIOSGameCenter = success;
                    break;
                default:
                    DebugHelper.Log(string.Format("OnSendAchievement didn`t support platform {0}!", Application.platform.ToString()), DebugLogType.Achievement);
                    break;
            }

            if (OnSend != null)
            {
                if (success)
                    OnSend(this);
            }
        }
        
        /// <summary>
        /// Only Android and iOS can send, and only when not already sent and the settings give a
        /// service id for that platform.
        /// </summary>
        private bool IsNeedSendAchievement()
        {
            switch (Application.platform)
            {
                case RuntimePlatform.Android:
                    return !_isSendToGooglePlayGameService && !string.IsNullOrEmpty(_data.GplayId);
                case RuntimePlatform.IPhonePlayer:
                    return !_isSendToIOSGameCenter && !string.IsNullOrEmpty(_data.IosId);
                default:
                    DebugHelper.Log(string.Format("IsSendAchievement didn`t support platform {0}!", Application.platform.ToString()), DebugLogType.Achievement);
                    return false;
            }
        }
    }
}
