/*
 * Business that becomes ready once a per-level time has passed since startTime. The timer starts
 * when the item is built.
 */
using System;

namespace Business
{

    public abstract class TimedBusinessItem : BusinessItem
    {
        /// <summary>
        /// Timestamp from DateTimeUtils, in the same units as the time array.
        /// </summary>
        public int startTime;
        public int[] time;
        public bool full;

        public override bool Ready()
        {
            if (state == State.Built)
            {
                // Example: startTime 1000 and time[level] 60 make it ready from 1060 on. level
                // must be within the time array.
                if (DateTimeUtils.GetCurrentTime() - startTime >= time[level])
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
        }

        public override void OnBuildAction()
        {
            base.OnBuildAction();
            // Building starts the first wait.
            startTime = DateTimeUtils.GetCurrentTime();
        }

        public override void Action()
        {
            base.Action();
        }

        public override void CloudAction()
        {
            base.CloudAction();
        }
    }
}
