/*
 * Extends SpecialEventItem with a level-progress event. The current level and a present-received
 * flag live in non-serialized fields and travel through the record's progress and
 * isPresentReceived entries, which are handled after the base fields are loaded or saved. The
 * level cap comes from the LineEventPart that GetPart finds. The popup and notification overrides
 * return early when no popup name or notification object is set, and only otherwise pass on to the
 * base behaviour.
 */
using System;
using UnityEngine;

namespace LineEvent
{
    [CreateAssetMenu(menuName = "SpecialEvent/LineEventItem")]
    public class LineEventItem : SpecialEventItem
    {
        #region Properties

        public int CurrentLevel
        {
            get
            {
                return currentLevel;
            }
            set
            {
                currentLevel = value;
            }
        }
        public bool IsPresentReceived
        {
            get
            {
                return isPresentReceived;
            }
            set
            {
                isPresentReceived = value;
            }
        }

        public virtual int MaxLevel
        {
            get
            {
                // Uses the LineEventPart returned by GetPart, and 0 when there is none.
                LineEventPart part = GetPart<LineEventPart>();
                if (part != null)
                {
                    return part.MaxLevel;
                }

                return 0;
            }
        }

        #endregion

        #region Fields

        [NonSerialized]
        private int currentLevel;

        [NonSerialized]
        private bool isPresentReceived;

        #endregion

        #region Methods

        public bool IsMaxLevel()
        {
            // Needs exact equality, so with no part MaxLevel is 0 and level 0 already counts as
            // the maximum.
            return CurrentLevel == MaxLevel;
        }

        public override void Load(EventData.SEvent sEventData)
        {
            base.Load(sEventData);
            CurrentLevel = sEventData.progress;
            IsPresentReceived = sEventData.isPresentReceived;
        }

        public override void Save(EventData.SEvent sEventData)
        {
            base.Save(sEventData);
            sEventData.progress = CurrentLevel;
            sEventData.isPresentReceived = IsPresentReceived;
        }

        public LineEventPart GetActivePart()
        {
            // Asks GetPart for the part whose IsActive is true.
            LineEventPart part = GetPart<LineEventPart>(x => x.IsActive);

            return part;
        }

        public override UIEventNotification GetNotificationElementPrefab()
        {
            // A missing notification object, or one with an empty name, means there is no prefab,
            // so null is returned without asking the base class.
            if (notificationObject == null || string.IsNullOrEmpty(notificationObject.name))
            {
                return null;
            }

            return base.GetNotificationElementPrefab();
        }

        public override void ShowPopup()
        {
            if (string.IsNullOrEmpty(popupName))
            {
                return;
            }

            base.ShowPopup();
        }

        public override void ShowNotificationItem()
        {
            if (notificationObject == null || string.IsNullOrEmpty(notificationObject.name))
            {
                return;
            }

            base.ShowNotificationItem();
        }
        #endregion
    }
}
