/*
 * Opens the quest journal through the GameUI window and selects its story photo tab according to
 * openJournal. When openJournal is false, Start finishes straight away, and because Finish closes
 * the journal window, the window just opened is closed again. When it is true the action stays
 * running; Update is empty, so this class never ends it by itself. ReadXml reads openJournal and
 * donotwaitforfinish.
 */
using System;
using System.Xml;
using Assets.Scripts.Quests;
using UnityEngine;

namespace Assets.Scripts.Cutscene
{
    internal class ActionOpenJournal : ActionBase
    {
        #region Public fields

        public bool openJournal;
        
        #endregion
        
        #region Methods

        private UIQuestJournalWindow journalWindow;
        public override void Start()
        {
            base.Start();
            OpenJournal();
            if (!openJournal)
            {
                Finish();
            }
        }

        public override void Update()
        {
        }

        public override void Finish()
        {
            base.Finish();
            // The window is closed after the base finish, and only when a journal window was
            // found.
            if (journalWindow != null)
            {
                journalWindow.CloseWindow();
            }
        }

        private void OpenJournal()
        {
            journalWindow = UIMainController.Instance.GetWindow<UIQuestJournalWindow>("Journal");
            // Without the Journal window nothing is opened; a missing GameUI window only skips
            // ForceOpenJournal, and the tab is still set.
            if (journalWindow != null)
            {
                UIGameWindow main = UIMainController.Instance.GetWindow<UIGameWindow>("GameUI");
                if (main != null)
                {
                    main.ForceOpenJournal();
                }               
                journalWindow.OpenStoryPhotoTab(openJournal);
            }
        }

        void OnCloseJournalWindow(PopupCallbackParameters obj)
        {
            
        }

        public override bool ReadXml(XmlReader subtree, Quest parent, ActionStage stage)
        {
            base.ReadXml(subtree, parent, stage);
            string key = string.Empty, value = string.Empty;
            try
            {
                subtree.MoveToContent();
                while (subtree.Read())
                {
                    if (subtree.NodeType != XmlNodeType.Element)
                    {
                        continue;
                    }
                    key = subtree.Name;
                    subtree.Read();
                    value = subtree.Value;
                    switch (key)
                    {
                        // Element names are matched exactly, so this key needs the capital J.
                        case "openJournal":
                            openJournal = Convert.ToBoolean(value);
                            break;
                        case "donotwaitforfinish":
                            DoNotWaitForFinish = Convert.ToBoolean(value);
                            break;
                    }
                }
                return true;
            }
            catch (Exception e)
            {
                Debug.LogError(e.Message);
                Debug.LogErrorFormat("{0} {1}",key,value);
            }
            return false;
        }

        #endregion
    }
}
