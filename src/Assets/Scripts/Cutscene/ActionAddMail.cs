/*
 * Delivers a mail by id, either straight into the game's mail list or by opening its popup window
 * at once. With instantDisplay, the popup prefab is loaded from Resources and attached under the
 * game UI the first time it is needed, and closing the popup claims the mail. Update finishes the
 * action as soon as there is no popup or the popup has fully closed, so the non-instant path
 * completes on its first Update.
 */
using System.Xml;
using System;
using UnityEngine;
using Assets.Scripts.Cutscene;
using Assets.Scripts.Quests;

namespace Assets.Scripts.Cutscene
{
    class ActionAddMail : ActionBase
    {
        public string mailId;
        public bool instantDisplay;
        private Mail _mail;
        private UIBaseMailPopup _mailPopup;

        public ActionAddMail() : base() {}

        public override void Start()
        {
            base.Start();
            AddMail();
        }

        public override void ForceFinish()
        {
            base.ForceFinish();
            AddMail();
        }

        public override void Update()
        {
            if (_mailPopup == null || _mailPopup.IsWindowCompletelyClosed()) {
                Finish ();
            }
        }

        private void AddMail()
        {
            if (instantDisplay)
            {
                _mail = MonoSingleton<GameController>.Instance.MailSystem.GetMailById(mailId);
                // A window named after the mail's PrefabName is created only once, and later mails
                // with the same prefab reuse it.
                if (!UIMainController.Instance.HasWindow(_mail.PrefabName)) {
                    // The path is "MailWindows/" plus the prefab name; for example, PrefabName
                    // "Letter" loads "MailWindows/Letter".
                    var popupWindow = Resources.Load<GameObject>("MailWindows/" + _mail.PrefabName);
                    var gameWindow   = UIMainController.Instance.GetWindow<UIGameWindow>("GameUI");
    
                    gameWindow.AddChildPopup(popupWindow.GetComponent<UIBaseWindow>());
                }

                _mailPopup = UIMainController.Instance.GetWindow<UIBaseMailPopup>(_mail.PrefabName);
                // OnCloseMailPopupWindow handles the close callback, while Update separately
                // watches the window to decide when to finish.
                _mailPopup.OpenMailPopup(_mail, OnCloseMailPopupWindow);
            }
            else
            {
                // On this path _mailPopup stays null, which is what lets Update finish
                // immediately.
                MonoSingleton<GameController>.Instance.AddMail(mailId);
            }
        }

        private void OnCloseMailPopupWindow(PopupCallbackParameters obj)
        {
            // _mail is set only on the instant-display path, so nothing is claimed otherwise.
            if (_mail != null)
            {
                MonoSingleton<GameController>.Instance.ClaimMail(_mail, true);
            }
        }

        public override bool ReadXml(XmlReader subtree, Assets.Scripts.Quests.Quest parent, ActionStage stage)
        {
            base.ReadXml(subtree, parent, stage);

            string name = string.Empty;
            string value = string.Empty;
            try
            {
                subtree.MoveToContent();
                // Reads the mailid, instantdisplay and donotwaitforfinish elements and ignores
                // others. A conversion error is logged, and ReadXml returns false.
                while (subtree.Read())
                {
                    if (subtree.NodeType != XmlNodeType.Element)
                        continue;

                    name = subtree.Name;
                    subtree.Read();
                    value = subtree.Value;

                    switch (name)
                    {
                        case "mailid":
                            mailId = value;
                            break;
                        case "instantdisplay":
                            instantDisplay = Convert.ToBoolean(value);
                            break;
                        case "donotwaitforfinish":
                            DoNotWaitForFinish = Convert.ToBoolean(value);
                            break;
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                Debug.LogError(ex.Message);
                Debug.LogErrorFormat("{0} {1}", name, value);
            }
            return false;
        }
    }
}
