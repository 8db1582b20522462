/*
 * Runs cutscene and quest actions as a queue of ActionStage objects, held by a single
 * MonoSingleton instance. Stages are read from an XML asset or from a QuestObject scriptable
 * object, which either replaces or extends the queue, and each one is tagged with its parent quest
 * and with this manager as owner. DoStart starts the front stage and marks the manager running.
 * Update then advances the running stages, removes a finished one and starts the new front stage.
 * When the queue empties, Stop clears it, fires OnQueueFinished and the static finish callbacks
 * (including the analytics hook added in Init) and can save game state.
 */
using Assets.Scripts.Core;
using Assets.Scripts.Quests;
using RanchoBlastAnalytics;
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using UnityEngine;
using UnityEngine.Events;
using Object = UnityEngine.Object;
namespace Assets.Scripts.Cutscene
{
    internal class ActionManager : MonoSingleton<ActionManager>, IActionOwner
    {
        public string DebugActionList;

        public string DebugActionName;

        /// <summary>
        /// Pending stages in play order; index 0 is the stage DoStart starts. The Read and Add
        /// methods grow it, while Update, NextStage, PassAllStagesImmediately and Stop shrink it.
        /// </summary>
        public List<ActionStage> StageQueue;

        /// <summary>
        /// Set by DoStart and cleared by Stop; Update does nothing while it is false.
        /// </summary>
        public bool IsRunning;

        public bool IsFUERunning;

        private bool _isPaused;

        /// <summary>
        /// Invoked by Stop each time a run ends, after the queue has already been cleared.
        /// </summary>
        public static UnityAction OnQueueFinished;

        /// <summary>
        /// Static, so handlers added here outlive any single ActionManager instance; Stop fires it
        /// through EventHelper.SafeCall.
        /// </summary>
        private static Action OnFinishCallback;

        private float _queueWithOneActionDuration;

        public static void AddOnFinishCallback(Action action)
        {
            OnFinishCallback += action;
        }

        /// <summary>
        /// Starts with an empty, stopped queue and hooks TrackAnalytics into the finish callback,
        /// so the end of each run is reported.
        /// </summary>
        protected override void Init()
        {
            base.Init();
            StageQueue = new List<ActionStage>();
            IsRunning = false;
            OnFinishCallback += TrackAnalytics;
        }

        /// <summary>
        /// Force-finishes every queued stage in order and then drops them all. It does not call
        /// Stop; if the manager is running, the next Update sees the empty queue and calls Stop
        /// itself.
        /// </summary>
        public void PassAllStagesImmediately()
        {
            if (StageQueue.Count > 0)
            {
                for (int i = 0; i < StageQueue.Count; i++)
                {
                    StageQueue[i].ForceFinish();
                }
            }

            StageQueue.Clear();
        }

        /// <summary>
        /// Appends a one-action stage that shows the speed-up window for the quest, named after the
        /// quest id; for example, id "q1" gives "q1_final_start_action".
        /// </summary>
        public void AddQuestStartFinalActions(Quest parent)
        {
            ActionStage stage = new ActionStage();
            stage.ParentQuest = parent;
            stage.xmlName = parent.Id + "_final_start_action";
            stage.Name = stage.xmlName;

            ActionShowSpeedupWindow speedUp = new ActionShowSpeedupWindow();
            speedUp.Create(parent, stage);
            stage.ActionQueue.Add(speedUp);

            StageQueue.Add(stage);
        }

        /// <summary>
        /// Appends a stage holding one quest-completed tracking action, with DoNotWaitForFinish set
        /// on that action.
        /// </summary>
        public void AddQuestFinishFinalActions(Quest parent)
        {
            ActionStage stage = new ActionStage();
            stage.ParentQuest = parent;
            stage.xmlName = parent.Id + "_final_finish_action";
            stage.Name = stage.xmlName;

            ActionTrackQuestCompleted trackQuest = new ActionTrackQuestCompleted();
            trackQuest.Create(parent, stage);
            trackQuest.DoNotWaitForFinish = true;
            stage.ActionQueue.Add(trackQuest);

            StageQueue.Add(stage);
        }

        /// <summary>
        /// Only points the node's ParentStage at the last queued stage; the node is not added to
        /// any list here. Does nothing when the queue is empty.
        /// </summary>
        public void AddNodeAtFinish(ActionNode node)
        {
            if (StageQueue.Count == 0)
                return;

            var lastStage = StageQueue[StageQueue.Count-1];
            node.ParentStage = lastStage;
        }

        /// <summary>
        /// Appends stages parsed from an XML asset in the "Actions" settings; the queue is not
        /// cleared first. Returns false for an empty path, a missing asset, a file with no cutscene
        /// element, or a thrown exception, which is logged.
        /// </summary>
        [Obsolete("Outdated method for reading from xml. Use scriptableObjects")]
        public bool ReadXMLList(string path, Quest parent)
        {
            if (path == string.Empty)
                return false;

            TextAsset file =
                MonoSingleton<AssetBundlesLoader>.Instance.GetSettingsXMLAsset("Actions", path);

            if (!file)
            {
                Debug.LogErrorFormat("Asset not found {0}", path);
                return false;
            }

            try
            {
                MemoryStream mStream = new MemoryStream(file.bytes);
                XmlReader reader = XmlReader.Create(mStream);
                string cutSceneName = string.Empty;

                if (reader.ReadToFollowing("cutscene"))
                {
                    cutSceneName = reader.GetAttribute("name");
                }
                else
                {
                    reader.MoveToContent();

                    if (reader.ReadToFollowing("cutscene"))
                    {
                        cutSceneName = reader.GetAttribute("name");
                    }
                    else
                    {
                        return false;
                    }
                }

                // Each stage element goes to ActionStage.ReadXML as its own subtree, and a stage
                // that fails to read is skipped instead of aborting the list.
                while (reader.ReadToFollowing("stage"))
                {
                    ActionStage stage = new ActionStage();
                    stage.xmlName = reader.GetAttribute("name");

                    XmlReader stageReader = reader.ReadSubtree();
                    if (stage.ReadXML(stageReader, parent, stage.xmlName))
                        StageQueue.Add(stage);
                }

                return true;
            }
            catch (Exception e)
            {
                Debug.LogError(e.Message);
            }

            return false;
        }

        /// <summary>
        /// Loads stages from a QuestObject in the "ActionsScriptableObjects" bundle. With clear
        /// true the queue is emptied first; with clear false, GetActionStages adds to the existing
        /// list, which it receives by ref. After loading, every stage in the queue, including any
        /// that were already there, gets parent as its quest and this manager as its owner.
        /// </summary>
        public bool ReadFromScriptableObject(string path, Quest parent, bool clear = true)
        {
            if (path == string.Empty)
                return false;

            // An asset that exists but is not a QuestObject becomes null through "as" and is
            // reported as not found.
            var store = MonoSingleton<AssetBundlesLoader>.Instance.GetActionAsset("ActionsScriptableObjects", path)
                as QuestObject;

            if (!store)
            {
                Debug.LogErrorFormat("Asset not found {0}", path);
                return false;
            }

            try
            {
                string cutSceneName = store.cutSceneName;

                if (clear)
                    StageQueue.Clear();

                store.GetActionStages(ref StageQueue);

                for (int i = 0; i < StageQueue.Count; i++)
                {
                    StageQueue[i].ParentQuest = parent;
                    StageQueue[i].ActionOwner = this;
                }

                return true;
            }
            catch (Exception e)
            {
                Debug.LogError(e.Message);
            }

            return false;
        }

        /// <summary>
        /// Same steps as the overload above, but the caller names the bundle path and the asset
        /// separately; the error log shows only the path.
        /// </summary>
        public bool ReadFromScriptableObject(string path, string questObjectName, Quest parent, bool clear = true)
        {
            if (path == string.Empty)
                return false;

            var store = MonoSingleton<AssetBundlesLoader>.Instance.GetActionAsset(path, questObjectName)
                as QuestObject;

            if (!store)
            {
                Debug.LogErrorFormat("Asset not found {0}", path);
                return false;
            }

            try
            {
                string cutSceneName = store.cutSceneName;

                if (clear)
                    StageQueue.Clear();

                store.GetActionStages(ref StageQueue);

                for (int i = 0; i < StageQueue.Count; i++)
                {
                    StageQueue[i].ParentQuest = parent;
                    StageQueue[i].ActionOwner = this;
                }

                return true;
            }
            catch (Exception e)
            {
                Debug.LogError(e.Message);
            }

            return false;
        }

        /// <summary>
        /// Same steps with an asset that is already loaded. A null asset throws inside the try
        /// block, is logged, and the method returns false.
        /// </summary>
        public bool ReadFromScriptableObject(QuestObject asset, Quest parent, bool clear = true)
        {
            try
            {
                string cutSceneName = asset.cutSceneName;

                if (clear)
                    StageQueue.Clear();

                asset.GetActionStages(ref StageQueue);

                for (int i = 0; i < StageQueue.Count; i++)
                {
                    StageQueue[i].ParentQuest = parent;
                    StageQueue[i].ActionOwner = this;
                }

                return true;
            }
            catch (Exception e)
            {
                Debug.LogError(e.Message);
            }

            return false;
        }

        /// <summary>
        /// Starts the front stage only if loading succeeded. It returns the load result, not
        /// whether a stage actually started: if the queue ends up empty, DoStart does nothing and
        /// this still returns true.
        /// </summary>
        public bool PlayQuestObject(QuestObject asset, Quest parent, bool clear = true)
        {
            bool read = ReadFromScriptableObject(asset, parent, clear);

            if (read)
                DoStart();

            return read;
        }

        /// <summary>
        /// With an empty queue it returns false and leaves IsRunning unchanged. Update and
        /// NextStage call it after removing a stage, so each new front stage gets its Start call.
        /// </summary>
        public bool DoStart()
        {
            if (StageQueue.Count > 0)
            {
                StageQueue[0].Start();
                IsRunning = true;
                return true;
            }

            return false;
        }

        public bool Stop(bool save = true)
        {
            // The queue is cleared and IsRunning set false before the callbacks run, so a callback
            // that calls DoStart keeps its new queue running.
            StageQueue.Clear();
            IsRunning = false;

            if (OnQueueFinished != null)
                OnQueueFinished();

            EventHelper.SafeCall(OnFinishCallback);


            // save defaults to true, so a plain Stop (as called from Update and NextStage) saves
            // whenever a StorageController exists.
            if (save && MonoSingleton<StorageController>.HasInstance)
                MonoSingleton<StorageController>.Instance.SaveAll();

            return true;
        }

        /// <summary>
        /// Force-finishes and drops the front stage, then either ends the whole run through Stop,
        /// which also saves, or starts the new front stage.
        /// </summary>
        public void NextStage()
        {
            if (StageQueue.Count > 0)
            {
                StageQueue[0].ForceFinish();
                StageQueue.RemoveAt(0);
            }

            if (StageQueue.Count == 0)
            {
                Stop();
                return;
            }
            else
            {
                DoStart();
            }
        }

        /// <summary>
        /// Walks the front stage's actions from the beginning, force-finishing each one until it
        /// reaches the first action whose exact type is actionType (subclasses do not match); that
        /// action and those after it are left alone. If no action matches, every action is
        /// force-finished.
        /// </summary>
        public void FinishActionYetNotFoundType(System.Type actionType)
        {
            if (StageQueue.Count == 0) return;
            if (StageQueue[0].ActionQueue.Count == 0) return;

            List<ActionBase> queue = StageQueue[0].ActionQueue;
            for (int i = 0; i < queue.Count; i++)
            {
                if (queue[i].GetType() != actionType)
                {
                    queue[i].ForceFinish();
                }
                else
                    return;
            }
        }

        /// <summary>
        /// Force-finishes the front stage's actions up to, but not including, its first
        /// ActionHideText.
        /// </summary>
        public void SkipDialogActions()
        {
            FinishActionYetNotFoundType(typeof(ActionHideText));
        }

        public void Pause(bool value)
        {
            _isPaused = value;
        }

        /// <summary>
        /// Each running stage is updated in order; the first one found finished is removed and the
        /// loop stops, so at most one stage is removed per call. For example, with stages [A, B],
        /// the call in which A finishes removes A and calls B.Start through DoStart.
        /// </summary>
        public void Update()
        {
            if (!IsRunning)
                return;

            if (_isPaused)
                return;

            // An empty queue while the manager is running, for example after
            // PassAllStagesImmediately, ends the run through Stop.
            if (StageQueue.Count == 0)
            {
                _queueWithOneActionDuration = 0;
                Stop();
                return;
            }

            bool finished = false;
            for (int i = 0; i < StageQueue.Count; i++)
            {
                if (StageQueue[i].IsRunning)
                    StageQueue[i].Update();

                if (StageQueue[i].IsFinished)
                {
                    StageQueue.RemoveAt(i);
                    finished = true;
                    break;
                }
            }

            if (finished)
            {
                DoStart();

                return;
            }
         }

        /// <summary>
        /// Always returns false and leaves characterName unchanged.
        /// </summary>
        public bool TryRenameCharacterName(ref string characterName)
        {
            return false;

        }

        /// <summary>
        /// Hooked into OnFinishCallback by Init, so the analytics controller is told each time a
        /// queue run ends.
        /// </summary>
        void TrackAnalytics()
        {
            MonoSingleton<RanchoBlastAnalyticsController>.Instance.ActionManagerFinished();
        }
    }
}
