/*
 * Holds a cutscene for a fixed time, until the player presses the dialogue window's accept button,
 * or until ActionManager reports that the FUE has stopped running. Start arms the chosen waits and
 * can switch off UI raycasting, which Finish turns back on. Update runs the timer only when
 * neither of the other waits is set; the button callback and the coroutine each call Finish
 * themselves.
 */
using System;
using System.Collections;
using System.Xml;
using Assets.Scripts.Quests;
using UnityEngine;

namespace Assets.Scripts.Cutscene
{
    internal class ActionPause : ActionBase
    {
        #region Public fields

        public float Duration;
        /// <summary>
        /// When true, Duration is not used and only the accept button ends the pause.
        /// </summary>
        public bool WaitForAnyKey;
        /// <summary>
        /// While true, Update skips the timer, so the pause ends only when the coroutine sees
        /// IsFUERunning become false; ReadXml does not set this flag.
        /// </summary>
        public bool WaitForFinishFUE;
        public bool DisableUI;

        #endregion
        
        #region Private fields

        private float _endTime;

        #endregion

        #region Methods

        public override void Start()
        {
            base.Start();
            if (WaitForAnyKey)
            {
                UICharacterDialogueWindow dialogueWindow =
                    UIMainController.Instance.GetWindow<UICharacterDialogueWindow>("CharacterDialogue");
                dialogueWindow.ShowAcceptButton(OnAcceptButtonClick);
            }
            else
            {
                // Example: at Time.time 10 with Duration 2.5, _endTime is 12.5 and the first
                // Update after 12.5 finishes; with Duration 0 the strict comparison waits until
                // time has advanced past the start frame.
                _endTime = Time.time + Duration;
            }
            if (WaitForFinishFUE)
            {
                // Runs on InvokeHelper's instance; WaitUntil checks IsFUERunning each frame, and
                // the coroutine then calls Finish.
                InvokeHelper.Instance.StartCoroutine(CheckIsFUERunning());
            }
            if (DisableUI)
            {
                UIMainController.Instance.GraphicRaycasterEnabled = false;
            }
        }

        public override void Finish()
        {
            base.Finish();
            // Restores raycasting only under the same DisableUI flag that switched it off in
            // Start.
            if (DisableUI)
            {
                UIMainController.Instance.GraphicRaycasterEnabled = true;
            }
        }

        public override void Update()
        {
            if (WaitForAnyKey)
            {
                return;
            }
            if (WaitForFinishFUE)
            {
                return;
            }
            if (_endTime < Time.time)
            {
                Finish();
            }
        }

        private void OnAcceptButtonClick()
        {
            Finish();
        }

        IEnumerator CheckIsFUERunning()
        {
            yield return new WaitUntil(()=>!ActionManager.Instance.IsFUERunning);
            Finish();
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
                        case "pressanykey":
                            WaitForAnyKey = Convert.ToBoolean(value);
                            break;
                        case "duration":
                            // Parsed with the invariant culture, so a decimal point is read the
                            // same on every system locale.
                            Duration = Convert.ToSingle(value, System.Globalization.CultureInfo.InvariantCulture);
                            break;
                        case "disableui":
                            DisableUI = Convert.ToBoolean(value);
                            break;
                        // Unknown elements are logged but do not fail the read; ReadXml still
                        // returns true.
                        default:
                            Debug.LogErrorFormat("Unknown parameter: {0}:{1}", key, value);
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
