/*
 * Runtime model of a business: name, price, level, placement and purchase state. Subclasses define
 * readiness and cloud text, and may extend Action, CloudAction and OnBuildAction. Build charges
 * the price unless the item is already bought, sets it Built, runs OnBuildAction and records
 * analytics. Remove returns it to AvailableFree, so a later Build costs nothing.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Business
{
    public abstract class BusinessItem
    {
        public string name;
        public GameObject businessBuildingPrefab;
        public BusinessBuilding businessBuilding;
        public int maxLvl;
        public int level;
        public Sprite storeIcon;
        public int price;
        public enum BuildType { Big, Small };
        public BuildType buildType;
        public enum Type { Food, Fun, Store };
        public Type type;
        /// <summary>
        /// Built and AvailableFree both count as bought in IsBought.
        /// </summary>
        public enum State { Locked, Available, AvailableFree, Built };
        public State state;
        public SoftCurrencyType currencyType;
        /// <summary>
        /// Id of the zone it stands on, written by BusinessBuilding.SetBuildZone.
        /// </summary>
        public int buildZoneID;
        /// <summary>
        /// Set false by the ad business when its action runs.
        /// </summary>
        public bool activeCloud;

        public abstract bool Ready();

        public abstract string GetCloudInfo();

        public virtual void Action()
        {
            MonoSingleton<AnalyticsController>.Instance.TrackBusinessAction(name);
        }

        public virtual void CloudAction()
        {
            MonoSingleton<AnalyticsController>.Instance.TrackBusinessAction(name);
        }

        /// <summary>
        /// Hook run by Build right after the state becomes Built; TimedBusinessItem starts its
        /// timer here.
        /// </summary>
        public virtual void OnBuildAction()
        {
        }

        public void InitPrefab()
        {
            // Loads the prefab named after the item, so name must be set before this call.
            businessBuildingPrefab = MonoSingleton<AssetBundlesLoader>.Instance.GetResourceAsset<GameObject>("commonresources", "Business/BusinessPrefabs", name, "prefab", true);
        }

        public bool Build()
        {

            // An already bought item is rebuilt without being charged.
            if (IsBought())
            {
                state = State.Built;
                OnBuildAction();
                MonoSingleton<AnalyticsController>.Instance.TrackBusinessBuild(name);
                return true;
            }
            else
            {
                // If the payment fails, state stays unchanged and Build returns false. On success
                // the buy is tracked before the build.
                if (MonoSingleton<GameController>.Instance.TrySubstractCurrency(price, currencyType, PurchaseCategory.None, "-"))
                {
                    state = State.Built;
                    OnBuildAction();
                    MonoSingleton<AnalyticsController>.Instance.TrackBusinessBuy(name);
                    MonoSingleton<AnalyticsController>.Instance.TrackBusinessBuild(name);
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        public void Remove()
        {
            // AvailableFree keeps the item counted as bought, so building it again is free.
            state = State.AvailableFree;

            if (businessBuilding.buildingObject != null)
                Object.Destroy(businessBuilding.buildingObject.gameObject);
        }

        public bool IsBought()
        {
            if (state == State.Built || state == State.AvailableFree)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        public void Unlock()
        {
            state = State.Available;
        }
    }
}
