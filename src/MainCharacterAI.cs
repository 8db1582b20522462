/// <summary>
/// This script holds all the animation actions for the MainCharacter.
/// Also it determines different idle behaviors for the main character.
/// </summary>
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Assets.Scripts.Cutscene;
using Assets.Scripts.Quests;
using UnityEngine;

/// <summary>
/// Runs a character's action stages. AvailableActions holds the stages loaded from assets, keyed by
/// name, and ActionQueue holds the stages to run, with the front one active. Loader methods clear
/// state, add an asset's stages and call StartIdle. Update then starts, updates and removes the
/// front stage and refills the queue by weighted random choice. If _ClearAfterRun is set, the
/// default idle set is reloaded after a stage finishes.
/// </summary>
public class MainCharacterAI : MonoBehaviour, IActionOwner
{
    // Action Types that the MainCharacter can perform
    public Dictionary<string, ActionStage> AvailableActions = new Dictionary<string, ActionStage>();
    /// <summary>
    /// Index 0 is the active stage. GetCurrentAction returns null when the queue is empty.
    /// </summary>
    public List<ActionStage> ActionQueue = new List<ActionStage>();

    public bool MainCharacter;
    public bool AiIsRunning;
    public bool IsPaused;
    public bool IsEnabled = true;
    public bool IgnoreChapter;
    public bool NoIdles;
    public bool HasIdlesOnStart;
    public bool HasIdlesAfterLevel;
    public string characterName;
    public string currentActionName;
    public string currentActionStage;
    public string currentClickStageName;

    public bool IsBusy;
    private const string CONFIG_PATH = "CharacterActions";
    private const string ACTION_SCRIPTABLE_PATH = "CharacterActionsScriptableObjects";
    private const string ACTIONS_DEFAULT = "DefaultIdle";
    private const string ACTIONS_ON_START = "OnStartIdle";
    private const string ACTIONS_LEVEL_WIN = "OnLevelWin";
    private const string ACTIONS_LEVEL_FAILED = "OnLevelFailed";
    private const string ACTIONS_CLICK = "ClickActions";

    private const string ACTIONS_ON_PURCHASE_PROCESS = "OnPurchaseProcess";
    private const string ACTIONS_ON_GET_INBOX_ITEM = "OnGetInboxItem";
    private const string ACTIONS_FINISH_LEVEL = "OnLevelFinish";

    public string debugDefaultActionName;
    public string debugDefaultStageName;

    private ActionStage _previousStage;

    /// <summary>
    /// The stage started by a click. Update runs it before the queue front until it finishes.
    /// </summary>
    private ActionStage currentClickStage { get; set; }

    public Passers.PassersData passerData { get; set; }

    /// <summary>
    /// Counts time between the once-a-second condition checks in Update.
    /// </summary>
    private float _conditionTimer;
    /// <summary>
    /// When true, the default idles are loaded again after the front stage finishes, or when no
    /// available action passes its conditions. LoadDefaultActions sets it to false, so the default
    /// set keeps looping.
    /// </summary>
    private bool _ClearAfterRun;

    /// <summary>
    /// Only subscribes when enabled. The purchase, inbox, reward chest and daily bonus events are
    /// only hooked for the main character.
    /// </summary>
    public void Start()
    {
        if (!IsEnabled)
            return;

        GameController.Instance.OnMatch3Completed += LoadAfterMatch3Actions;

        if (MainCharacter)
        {
            IapController.Instance.OnPurchaseProcessFinish += LoadOnPurchaseActions;
            UILivesInboxPopup.OnInboxItemClick += UILivesInboxPopup_OnInboxItemClick;
            UIRewardChestPopup.OnCollectNativeRewardChest += LoadActionsByName;
            UIDailyBonusWindow.OnGetDailyBonus += LoadActionsByName;
            UILivesInboxPopup.OnAcceptAllItems += LoadActionsByName;
        }
    }

    private void UILivesInboxPopup_OnInboxItemClick(UIRequestItem obj)
    {
        ClearActions();
        // The action asset name is the inbox item's origin type followed by the inbox suffix.
        AddActionStage(obj.Origin.Type  + ACTIONS_ON_GET_INBOX_ITEM);
        _ClearAfterRun = true;
        StartIdle();
    }

    public ActionStage GetCurrentAction()
    {
        if (ActionQueue.Count == 0) return null;
        return ActionQueue[0];
    }

    /// <summary>
    /// Adds each asset path cached for this character with cache set to false, so replaying does
    /// not register the paths again.
    /// </summary>
    public void RestoreFromCache()
    {
        if (GameController.Instance && GameController.Instance.Actions != null)
        {
            GameController.Instance.Actions.ReplayActions(characterName);
        }
    }

    /// <summary>
    /// Returns false and leaves the current actions alone when NoIdles is set. Otherwise it returns
    /// whether the asset loaded.
    /// </summary>
    public bool LoadDefaultActions()
    {
        if (NoIdles)
        {
            return false;
        }

        ClearActions();

        string chapter = MonoSingleton<QuestSystem>.Instance.CurrentChaperId;
        // With characterName "Guard" and chapter "3" the name is "GuardDefaultIdle_3". With
        // IgnoreChapter set it is "GuardDefaultIdle".
        string name = characterName + ACTIONS_DEFAULT + (!IgnoreChapter ? "_" + chapter : string.Empty);

        Passers.PassersData.IdleActionData data;
        // A random idle from passerData replaces the built name whenever one can be taken.
        if (passerData != null && passerData.CanGetRandomAction())
        {
            data = passerData.GetRandomAction();
            name = data.name;
        }

        debugDefaultActionName = name;
        bool loaded = AddActionStage(name);

        RestoreFromCache();

        _ClearAfterRun = false;

        StartIdle();

        return loaded;
    }

    /// <summary>
    /// Like LoadDefaultActions, but it uses the given name and sets _ClearAfterRun, so the defaults
    /// come back once this set has run.
    /// </summary>
    public bool LoadActions(string idleName)
    {
        ClearActions();

        Passers.PassersData.IdleActionData data;
        if (passerData != null && passerData.CanGetRandomAction())
        {
            data = passerData.GetRandomAction();
            idleName = data.name;
        }

        bool loaded = AddActionStage(idleName);

        RestoreFromCache();

        _ClearAfterRun = true;

        StartIdle();

        return loaded;
    }

    /// <summary>
    /// The asset name is the product key followed by the purchase suffix.
    /// </summary>
    public void LoadOnPurchaseActions(IAPProduct product)
    {
        ClearActions();
        AddActionStage(product.Key + ACTIONS_ON_PURCHASE_PROCESS);
        _ClearAfterRun = true;
        StartIdle();
    }

    public void LoadStartGameActions()
    {
        if (HasIdlesOnStart)
        {
            ClearActions();
            LoadActions(characterName + ACTIONS_ON_START);
        }
        else
        {
            // Without start idles, the next condition check finds nothing available and loads the
            // defaults.
            _ClearAfterRun = true;
        }
    }

    public void LoadAfterMatch3Actions(bool win)
    {
        if (HasIdlesAfterLevel)
        {
            ClearActions();
            // Only the main character gets separate win and fail sets. Other characters use one
            // level-finish set.
            string action = win ? ACTIONS_LEVEL_WIN : ACTIONS_LEVEL_FAILED;
            if(MainCharacter)
            {
                AddActionStage(characterName + action);
            }
            else
            {
                AddActionStage(characterName + ACTIONS_FINISH_LEVEL);
            }
            
            _ClearAfterRun = true;
            StartIdle();
        }
    }

    /// <summary>
    /// Replaces both collections with new ones instead of clearing them, so StartClickAction can
    /// keep and restore the old ones.
    /// </summary>
    public void LoadClickActions()
    {
        AvailableActions = new Dictionary<string, ActionStage>();
        ActionQueue = new List<ActionStage>();

        // With characterName "Guard2" and _index 2 the name becomes "GuardClickActions". Every
        // occurrence of the index text is removed.
        string name = characterName.Replace(_index.ToString(),string.Empty) + ACTIONS_CLICK;
        bool loaded = AddActionStage(name);
    }

    public void LoadActionsByName(string actionName)
    {
        ClearActions();
        AddActionStage(actionName);
        _ClearAfterRun = true;
        StartIdle();
    }

    /// <summary>
    /// Finish also stops and empties the queue and sets AiIsRunning to false, so callers must call
    /// StartIdle to resume.
    /// </summary>
    private void ClearActions()
    {
        AvailableActions.Clear();
        _curentActionQueueStage.Clear();

        Finish();
    }

    public void StartIdle()
    {
        AiIsRunning = true;
    }

    /// <summary>
    /// Only stops a running front stage. Update then handles it as no longer running.
    /// </summary>
    public void BreakStage()
    {
        if (ActionQueue.Count > 0)
        {
            ActionStage stage = ActionQueue[0];
            if (AiIsRunning && stage.IsRunning)
            {
                stage.Stop();
            }
        }
    }

    /// <summary>
    /// Ignored while a click stage is still active.
    /// </summary>
    public void StartClickAction()
    {
        if (AiIsRunning && currentClickStage == null)
        {
            // These are references, not copies. Pause(true) empties the original queue into the
            // pause stash, and LoadClickActions then puts new collections in place.
            List<ActionStage> copyQueue = ActionQueue;
            Dictionary<string, ActionStage> copyAvailable = AvailableActions;
            Pause(true);
            LoadClickActions();
            AddRandomActionToQueue();
            if (ActionQueue.Count > 0)
            {
                currentClickStage = ActionQueue[0];
                // The click stage goes to the front of the restored queue, so Update removes it
                // from index 0 when it finishes.
                copyQueue.Insert(0, currentClickStage);
            }
            AvailableActions = copyAvailable;
            ActionQueue = copyQueue;
            AiIsRunning = true;
            // Unpausing adds the stashed stages back behind the click stage if their conditions
            // still pass.
            Pause(false);
        }
    }

    /// <summary>
    /// The stage is added only if its conditions pass. With reset, every running stage is stopped
    /// and the queue is cleared first.
    /// </summary>
    public void AddStageToActionQueue(ActionStage actionStage, bool reset)
    {
        if (actionStage.UpdateConditions())
        {
            if (reset)
            {
                for (int i = 0; i < ActionQueue.Count; i++)
                {
                    if (ActionQueue[i].IsRunning)
                    {
                        ActionQueue[i].Stop();
                    }
                }
                ActionQueue.Clear();
            }
            ActionQueue.Add(actionStage);
        }
    }

    public void Finish()
    {
        if (ActionQueue.Count > 0)
        {
            for (int i = 0; i < ActionQueue.Count; i++)
            {
                if (ActionQueue[i].IsRunning)
                {
                    ActionQueue[i].Stop();
                }
            }
            ActionQueue.Clear();
        }
        AiIsRunning = false;
    }

    public void Update()
    {
        if (!IsEnabled)
        {
            return;
        }

        // Every second, each available action's conditions are updated, and the defaults are
        // reloaded if _ClearAfterRun is set and none of them pass.
        _conditionTimer += Time.deltaTime;
        if (_conditionTimer > 1)
        {
            bool available = false;
            foreach (var item in AvailableActions)
            {
                if (item.Value.UpdateConditions())
                {
                    available = true;
                }
            }

            if (_ClearAfterRun && !available)
            {
                LoadDefaultActions();
            }

            _conditionTimer = 0;
        }

        if (AiIsRunning && !IsPaused)
        {
            var current = GetCurrentAction();

            if (current != null)
            {
                debugDefaultStageName = current.Name + current.xmlName;
            }

            // An active click stage takes priority over the queue front.
            if (currentClickStage != null)
            {
                current = currentClickStage;
            }

            // An empty queue is filled by a random choice, and that stage is started.
            if (current == null)
            {
                GetNextAction();
                return;
            }

            if (current.IsRunning)
            {
                current.Update();
            }
            else
            {
                // A finished stage clears the click stage and is removed from the front of the
                // queue.
                if (current.IsFinished)
                {
                    currentClickStage = null;
                    if (ActionQueue.Count > 0)
                    {
                        ActionQueue.RemoveAt(0);

                        if (_ClearAfterRun)
                        {
                            LoadDefaultActions();
                        }
                    }
                }

                // A stage that has not started yet is started here; a finished stage is not
                // restarted.
                if (!(current.IsRunning) && !current.IsFinished)
                {
                    current.Start();
                }
            }
        }
    }

    /// <summary>
    /// Stages stashed by Pause(true) and added back by Pause(false). ClearActions empties this
    /// stash.
    /// </summary>
    private List<ActionStage> _curentActionQueueStage = new List<ActionStage>();
    private List<ActionBase> _curentActionQueueBase = new List<ActionBase>();
    private List<ActionConditionBase> _conditions = new List<ActionConditionBase>();
    public void Pause(bool a)
    {
        IsPaused = a;
        if (a && ActionQueue.Count > 0)
        {
            _curentActionQueueStage.Clear();
            for (int i = 0; i < ActionQueue.Count; i++)
            {
                // Stashes DuplicateWithConditions results rather than the queued stages, then
                // empties the queue.
                ActionStage tmp = ActionQueue[i].DuplicateWithConditions();
                if (!(_curentActionQueueStage.Contains(tmp)))
                {
                    _curentActionQueueStage.Add(tmp);
                }
            }
            ActionQueue.Clear();
        }
        // On unpause, only stashed stages whose conditions pass go back into the queue.
        if (!IsPaused)
        {
            AiIsRunning = true;
            for (int i = 0; i < _curentActionQueueStage.Count; i++)
            {
                AddStageToActionQueue(_curentActionQueueStage[i], false);
            }
        }
    }

    /// <summary>
    /// If paused and asked to finish, it unpauses first so the stashed stages are back in the
    /// queue. Then every queued stage is force-finished and all state is cleared. Passing false
    /// only unpauses and resumes.
    /// </summary>
    public void Finish(bool a)
    {
        if (IsPaused)
        {
            if (a)
            {
                Pause(!a);
            }
        }

        IsPaused = a;
        if (a && ActionQueue.Count > 0)
        {
            for (int i = 0; i < ActionQueue.Count; i++)
            {
                ActionQueue[i].ForceFinish();
            }
            ClearActions();
            ActionQueue.Clear();
        }
        if (!IsPaused)
        {
            AiIsRunning = true;
        }
    }

    /// <summary>
    /// Disabling stops running stages and clears all actions.
    /// </summary>
    public void Enable(bool a)
    {
        IsEnabled = a;
        if (!a && ActionQueue.Count > 0)
        {
            for (int i = 0; i < ActionQueue.Count; i++)
            {
                if (ActionQueue[i].IsRunning)
                {
                    ActionQueue[i].Stop();
                }
            }
            ClearActions();
            ActionQueue.Clear();
        }

        // ClearActions above has already emptied this stash, so this block runs only when the
        // queue was empty to begin with.
        if (!a && _curentActionQueueStage.Count > 0)
        {
            for (int i = 0; i < _curentActionQueueStage.Count; i++)
            {
                _curentActionQueueStage[i].ForceFinish();
            }
            ClearActions();
            _curentActionQueueStage.Clear();
        }
    }

    private void GetNextAction()
    {
        if (ActionQueue.Count == 0)
        {
            AddRandomActionToQueue();
        }

        if (ActionQueue.Count > 0 && !GetCurrentAction().IsRunning)
        {
            ActionQueue[0].Start();
        }
    }

    private List<string> _keys = new List<string>();
    /// <summary>
    /// Picks one available action at random, weighted by Weight. Weights A=3, B=1 and C=0 give the
    /// keys [A,A,A,B], so A is picked 3 times in 4 and C never. If nothing is available it tries
    /// the default idles first. The queue receives the result of DuplicateWithConditions, not the
    /// stored stage.
    /// </summary>
    private void AddRandomActionToQueue()
    {
        if (AvailableActions.Count == 0 && !LoadDefaultActions())
        {
            return;
        }

        _keys.Clear();

        foreach (var item in AvailableActions)
        {
            item.Value.UpdateConditions();

            if(item.Value.Weight < 1)
            {
                continue;
            }

            for (int i = 0; i < item.Value.Weight; i++)
            {
                _keys.Add(item.Key);
            }
        }

        if (_keys.Count == 0) return;

        // The upper bound of Random.Range for integers is exclusive, so every key index can be
        // picked.
        int rnd = Random.Range(0, _keys.Count);

        ActionQueue.Add(AvailableActions[_keys[rnd]].DuplicateWithConditions());
    }

    public void RemoveActionsStage(string name)
    {
        if (AvailableActions.ContainsKey(name))
        {
            AvailableActions.Remove(name);
        }
    }

    /// <summary>
    /// Building stages go straight into the queue without going through AvailableActions or a
    /// condition check, and the front stage is started right away.
    /// </summary>
    public void AddBuildingActionStage(BuildingActionData buildingActionData)
    {
        var actionStages = ReadActionStagesFromAsset(buildingActionData.Name, buildingActionData);

        if (actionStages == null) return;

        foreach (var actionStage in actionStages)
        {
            ActionQueue.Add(actionStage);
        }
        GetNextAction();
    }

    /// <summary>
    /// Stages are keyed by name, and a name already present keeps its first stage. With cache set,
    /// the path is stored in the game controller's pool so RestoreFromCache can replay it. Returns
    /// false only when the asset could not be read.
    /// </summary>
    public bool AddActionStage(string path, bool cache = false)
    {
        var actionStages = ReadActionStagesFromAsset(path);

        if (actionStages == null) return false;

        foreach (var actionStage in actionStages)
        {
            string name = actionStage.Name;
            if (!AvailableActions.ContainsKey(name))
            {
                AvailableActions.Add(name, actionStage);
            }
        }

        if (cache)
        {
            GameController.Instance.Actions.AddActionsToPool(characterName, path);
        }

        return true;
    }

    [System.Obsolete("Outdated method for reading from xml. Use scriptableObjects")]
    private List<ActionStage> ReadActionStages(string path, BuildingActionData buActData = null)
    {
        TextAsset asset = AssetBundlesLoader.Instance.GetSettingsXMLAsset(CONFIG_PATH, path);
        if (!asset) return null;
        System.IO.MemoryStream ms = new System.IO.MemoryStream(asset.bytes);

        // Reading activities from xml file
        var reader = XmlReader.Create(ms);

        var actionStages = new List<ActionStage>();

        try
        {
            reader.MoveToContent();
            while (reader.ReadToFollowing("stage"))
            {

                // Adding actionstages to the list "actionStages"
                string name = reader.GetAttribute("name");
                // Convert.ToInt32 returns 0 for a missing attribute. Values are clamped to 0..10,
                // so "15" becomes 10 and "-2" becomes 0. Text that is not a number throws and
                // makes the method return null.
                int baseWeight = System.Convert.ToInt32(reader.GetAttribute("weight"));
                if (baseWeight < 1)
                {
                    baseWeight = 0;
                }
                if (baseWeight > 10)
                {
                    baseWeight = 10;
                }

                ActionStage actionStage = new ActionStage();
                actionStage.BaseWeight = baseWeight;

                if (buActData != null)
                {
                    actionStage.BActionData = buActData;
                }

                // ReadSubtree limits ReadXML to the current stage element.
                var subtree = reader.ReadSubtree();
                if (actionStage.ReadXML(subtree, null, name))
                {
                    actionStage.Owner = ActionStage.StageType.Character;
                    actionStages.Add(actionStage);
                }
            }
        }
        catch (System.Exception ex)
        {
            Debug.LogError(ex.Message);
            return null;
        }
        finally
        {
            reader.Close();
        }
        return actionStages;
    }

    private List<ActionStage> ReadActionStagesFromAsset(string path, BuildingActionData buActData = null)
    {
        // Null if the asset is missing or is not an IdleObject.
        IdleObject data =
            AssetBundlesLoader.Instance.GetActionAsset(ACTION_SCRIPTABLE_PATH, path) as IdleObject;
        

        if (!data) return null;

        var actionStages = new List<ActionStage>();
        try
        {
            actionStages.Clear();
            data.GetActionStages(ref actionStages);
            for (int i = 0; i < actionStages.Count; i++)
            {
                actionStages[i].Owner = ActionStage.StageType.Character;
                actionStages[i].ActionOwner = this;
                // BaseWeight is set from the weight the asset gives, as the XML reader does with
                // its clamped attribute.
                actionStages[i].BaseWeight = actionStages[i].Weight;
                if (buActData != null)
                {
                    actionStages[i].BActionData = buActData;
                }
            }
        }
        catch (System.Exception ex)
        {
            Debug.LogError(ex.Message);
            return null;
        }

        return actionStages;
    }

    /// <summary>
    /// LoadClickActions removes this index from characterName to find the shared click asset.
    /// </summary>
    private int _index;

    public int Index
    {
        get
        {
            return _index;
        }
        set
        {
            _index = value;
        }
    }

    /// <summary>
    /// Overwrites the caller's name with this AI's characterName when it is set, and returns false
    /// without changing it otherwise.
    /// </summary>
    public bool TryRenameCharacterName(ref string characterName)
    {
        if (!string.IsNullOrEmpty(this.characterName))
        {
            characterName = this.characterName;
            return true;
        }
        return false;
    }
}

public class BaseAI : MonoBehaviour
{

}
