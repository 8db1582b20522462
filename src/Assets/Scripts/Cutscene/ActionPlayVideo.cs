/*
 * Plays a video in a fullscreen video window when GameController says it still needs showing, and
 * marks it watched when the action finishes. Start sets the window's subtitle start text,
 * subtitles and sounds, opens the window, then changes the clip. With DoNotWaitForFinish the
 * action finishes at once; otherwise Finish is passed to ChangeVideoClip as a callback. ReadXml
 * reads the clip name, window name and donotwaitforfinish.
 */
using System;
using System.Xml;
using Assets.Scripts.Quests;
using UnityEngine;

namespace Assets.Scripts.Cutscene
{
    internal class ActionPlayVideo : ActionBase
    {
        #region Public fields

        public string videoObjectName;      
        public string videoWindowName;

        public string subtitleStartText;
        public SubtitleData[] subtitles;

        public SoundData[] sounds;

        /// <summary>
        /// ReadXml does not read this, so it stays true unless the field is changed.
        /// </summary>
        public bool autoplay = true;
        #endregion

        #region Private fields

        private UIFullscreenVideoWindow _videoWindow;

        #endregion

        #region Methods

        public override void Start()
        {
            base.Start();
            if (GameController.Instance.IsNeedShowVideo(videoObjectName))
            {
                if (string.IsNullOrEmpty(videoWindowName))
                {
                    // An empty window name falls back to the FullscreenVideo window.
                    videoWindowName = "FullscreenVideo";
                }
                _videoWindow = UIMainController.Instance.GetWindow<UIFullscreenVideoWindow>(videoWindowName);
                if (!string.IsNullOrEmpty(subtitleStartText))
                {
                    _videoWindow.SetSubtitleStartText(subtitleStartText);
                }
                // subtitles and sounds may be null here; ReadXml never fills them.
                if (subtitles != null && subtitles.Length > 0)
                {
                    _videoWindow.SetSubtitles(subtitles); 
                }
                if (sounds != null && sounds.Length > 0)
                {
                    _videoWindow.SetSounds(sounds);
                }
                // The window is configured before it opens, and the clip is changed only after
                // OpenWindow.
                _videoWindow.OpenWindow();
                if (DoNotWaitForFinish)
                {
                    // The clip is set, but the action finishes straight away without waiting on
                    // the window.
                    _videoWindow.ChangeVideoClip(videoObjectName, autoplay);                   
                    Finish();
                }
                else
                {
                    _videoWindow.ChangeVideoClip(videoObjectName, autoplay, Finish);
                    
                }
            }
            else
            {
                // A video that need not be shown still goes through Finish, so it is marked
                // watched and the popup queue is processed.
                Finish();
            }
        }

        public override void Finish()
        {
            base.Finish();
            // Runs on both the played and the skipped path, after the base finish.
            GameController.Instance.VideoWatched(videoObjectName);
            Achievements.Instance.ProcessPopupsQueue();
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
                    Debug.LogError(key);
                    switch (key)
                    {
                        case "videoobjectname":
                            videoObjectName = value;
                            break;
                        case "videowindowname":
                            videoWindowName = value;
                            break;
                        // The subtitles element is accepted but not parsed, so subtitles keep
                        // whatever value the field already has.
                        case "subtitlesdata":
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
