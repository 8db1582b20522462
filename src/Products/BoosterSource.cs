/*
 * Defines a creatable product source asset that grants boosters of one configured type and
 * supplies the UI used to show them. DoAction adds the booster count through the game controller,
 * GetUI resolves the UI prefab, and ConvertToBaseReward wraps the type and value in a booster
 * reward.
 */
using UnityEngine;

namespace Products
{
    [CreateAssetMenu(menuName = "Products/Sources/BoosterSource")]
    public class BoosterSource : ProductSource
    {
        [SerializeField]
        protected AssetBundleGameObject m_Prefab;
        [SerializeField]
        protected BoosterType m_BoosterType;

        public BoosterType BoosterType { get => m_BoosterType; }

        public override void DoAction(int count)
        {
            GameController.Instance.AddBooster(m_BoosterType, count, this.Source);
        }

        public override UIBaseProduct GetUI()
        {
            // The prefab's local source is tried first; when it yields nothing, the same prefab
            // name is looked up in the RewardPrefabs resource group, and null comes back if
            // neither exists.
            GameObject localResource = m_Prefab.GetSource();

            if (localResource)
            {
                return localResource.GetComponent<UIBaseProduct>();
            }
            else
            {
                GameObject remoteResource = ResourceManager.GetResource<GameObject>("RewardPrefabs", m_Prefab.name);

                if (!remoteResource)
                    return null;

                return remoteResource.GetComponent<UIBaseProduct>();
            }
        }

        public override BaseReward ConvertToBaseReward(int value, CurrencySource? source = null)
        {
            return new BoosterReward(BoosterType, value, source);
        }

        /// <summary>
        /// For a count of 3 the label reads x3.
        /// </summary>
        public override string GetUIText(int count)
        {
            return "x" + count;
        }
    }
}
