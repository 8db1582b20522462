/*
 * Timed business whose payout depends on an ad being ready. Ready requires the building to be
 * built and the ad manager to report the on-scene placement ready by type and by time. As a side
 * effect, Ready finds the child RandomGameObject banner. GetCloudInfo shows a random banner when
 * ready. Action restarts the timer and hides the banners.
 */
using UnityEngine;

namespace Business
{
    public class AdsTimedActionBusiness : TimedActionBusiness
    {
        /// <summary>
        /// Banner picker found lazily by FindBanner, which Ready calls; Action and GetCloudInfo
        /// call it only after Ready returns true.
        /// </summary>
        RandomGameObject randomObject;

        public AdsTimedActionBusiness()
        {
    
        }

        public override void Init(string name, int[] time, int maxLvl, int price, BusinessItem.BuildType buildType, BusinessItem.State state, SoftCurrencyType currencyType, BusinessItem.Type type)
        {
            this.name = name;
            this.price = price;
            this.maxLvl = maxLvl;
            this.time = time;
            this.buildType = buildType;
            this.state = state;
            this.currencyType = currencyType;
            this.type = type;
            // Replaces the level-0 timer with the ad settings' on-scene time. The array is the
            // caller's own, since arrays are assigned by reference, so the caller's array sees the
            // change too.
            if (MonoSingleton<AdvertisementManager>.HasInstance && MonoSingleton<AdvertisementManager>.Instance.Settings != null)
            {
                this.time[0] = MonoSingleton<AdvertisementManager>.Instance.Settings.GetTime(PlayType.OnScene);
            }
            InitPrefab();
        }

        public override void Action()
        {
            // Only a ready action resets startTime and clears the cloud; base.Action always
            // records the analytics event.
            if (Ready())
            {
                startTime = DateTimeUtils.GetCurrentTime();

                randomObject.HideAll();

                activeCloud = false;
            }

            base.Action();
        }

        void FindBanner()
        {
            if (!randomObject)
                randomObject = businessBuilding.GetComponentInChildren<RandomGameObject>();
        }

        public override bool Ready()
        {
            // All three conditions must hold. The ad manager instance is used here without a
            // HasInstance check, unlike in Init.
            if (state == State.Built && MonoSingleton<AdvertisementManager>.Instance.IsReadyByType(PlayType.OnScene, false) && MonoSingleton<AdvertisementManager>.Instance.IsReadyByTime(PlayType.OnScene))
            {
                FindBanner();

                return true;
            }

            return false;
        }

        public override string GetCloudInfo()
        {
            if (Ready())
            {
                // Each call while ready shows a new random banner.
                randomObject.SetRandom();

                return "Ready";
            }

            return "Not ready!";
        }

        public override void CloudAction()
        {
            Action();
        }
    }
}
