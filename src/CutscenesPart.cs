/*
 * Holds a list of cutscenes, each tied to a level, and plays at most one unviewed entry per call.
 * It is checked once on init using stored match-3 progress, then on every event update using the
 * level currently loaded from the map. Viewed flags are saved as the list indices of viewed
 * entries, so the order of cutscenesData decides which entries count as viewed after a load.
 */
using System.Collections.Generic;
using Assets.Scripts.Core;
using Assets.Scripts.Cutscene;
using Assets.Scripts.Quests;
using Match3Engine;
using UnityEngine;

[System.Serializable]
public class CutscenesPart : EventPart {
   [System.Serializable]
   public class CutSceneData {
      public QuestObject cutScene;
      public int         level;
      [System.NonSerialized] private bool m_Viewed;
      public bool Viewed {
         get { return m_Viewed; }
         set { m_Viewed = value; }
      }
   }
   
   [System.NonSerialized] protected LevelEventPart m_LevelPart;
   public List<CutSceneData> cutScenesData = new List<CutSceneData>();
   
   public override void OnInit() {
      m_LevelPart = EventItem.GetPart<LevelEventPart>();
      TryStartCutScenesOnStart();
   }

   public override void UpdateEvent()
   {
      base.UpdateEvent();
      TryStartCutScenes();
   }

   /// <summary>
   /// Try to start cutscene on start with condition
   /// </summary>
   public virtual void TryStartCutScenesOnStart()
   {
      if (m_LevelPart==null)
      {
         return;
      }
      
      // Does nothing before any progress is made (0) or once progress has reached MaxLevel.
      if (m_LevelPart.Progress == 0 || m_LevelPart.Progress >= m_LevelPart.MaxLevel)
      {
         return;
      }
      
      var match3Data = m_LevelPart.match3Data;
      var data = StorageController.Instance.Progress.GetMatch3Data(match3Data.key, match3Data.type);
      // The stored level is reduced by one, and an entry fires only when its level is strictly
      // below that. For example, stored level 5 gives 4, so an entry at level 3 plays and an entry
      // at level 4 does not.
      var level = data.level - 1;
      for (int i = 0; i < cutScenesData.Count; i++) {
         var sceneData = cutScenesData[i];
         if (sceneData.level < level && !sceneData.Viewed) {
            ActionManager.Instance.PlayQuestObject(sceneData.cutScene, new Quest(), true);
            sceneData.Viewed = true;
            // Only the first matching unviewed entry plays; any others that are pending play on
            // later calls, one per call.
            break;
         }
      }
   }
   
   /// <summary>
   /// Try to start cutscene on event update
   /// </summary>
   public virtual void TryStartCutScenes()
   {
      if (m_LevelPart==null)
      {
         return;
      }
      
      var match3Data = m_LevelPart.match3Data;
      var match3Type = LevelLoadController.Match2Type;
      var levelKey = LevelLoadController.LevelKey;
      var currentLevelFromMap = LevelLoadController.CurrentLevel;
      // Runs only when the loaded level belongs to this event's match-3 key and type.
      if (match3Data.key==levelKey && match3Data.type==match3Type)
      {
         for (int i = 0; i < cutScenesData.Count; i++) {
            var sceneData = cutScenesData[i];
            if (sceneData.level < currentLevelFromMap && !sceneData.Viewed) {
               ActionManager.Instance.PlayQuestObject(sceneData.cutScene, new Quest(), true);
               sceneData.Viewed = true;
               break;
            }
         }
      }
   }

   public override void Load(EventData.SEvent sEvent) {
      base.Load(sEvent);
      for (int i = 0; i < cutScenesData.Count; i++) {
         // An entry counts as viewed if its list index is present in the saved cutscenes list.
         var isViewed = sEvent.cutscenes.FindIndex(x => x == i) != -1;
         cutScenesData[i].Viewed = isViewed;
      }
   }

   public override void Save(EventData.SEvent sEvent) {
      // The list is cleared first so that indices from an earlier save do not remain.
      sEvent.cutscenes.Clear();
      for (int i = 0; i < cutScenesData.Count; i++) {
         if (cutScenesData[i].Viewed) {
            sEvent.cutscenes.Add(i);
         }
      }
      base.Save(sEvent);
   }
}
