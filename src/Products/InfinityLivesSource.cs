/*
 * Product source for unlimited lives, which treats count as a duration. It grants that duration
 * through the game controller, turns values into reward objects and time text, and loads its UI
 * from the bundle or the resource folder.
 */
using UnityEngine;
using Products;

namespace Products {
	[CreateAssetMenu(menuName = "Products/Sources/InfinityLivesSource")]
	public class InfinityLivesSource : ProductSource {
		[SerializeField]
		protected AssetBundleGameObject m_Prefab;

		public override UIBaseProduct GetUI(){
			var prefab = m_Prefab.GetSource();
			if(prefab) {
				return prefab.GetComponent<UIBaseProduct>();
			}

			var resPrefab = ResourceManager.GetResource<GameObject>(ProductsConstants.PRODUCTS_REWARD_PREFABS_PATH,m_Prefab.name);

			return resPrefab ? resPrefab.GetComponent<UIBaseProduct>() : null;
		}


		/// <summary>
		/// Zero or negative counts grant nothing. Otherwise count is multiplied by 60, so 30 passes
		/// 1800.
		/// </summary>
		public override void DoAction(int count) {
			if(count > 0) {
				MonoSingleton<GameController>.Instance.AddUnlimitedLives(count * 60, this.Source);
			}
		}

		public override string ConvertProductValueToText(int value) {
			return UnlimitedLivesReward.GetLeftTime(value);
		}


		public override BaseReward ConvertToBaseReward(int value, CurrencySource? source = null) {
			return new UnlimitedLivesReward(value,source);
		}

		/// <summary>
		/// Count is read as minutes, and hours are shown alone whenever they are non-zero. So 90
		/// uses the hours format with 1, and 45 uses the minutes format with 45. TimeSpan.Hours
		/// drops whole days, so 1500 also shows 1. Negative input returns an empty string.
		/// </summary>
		public override string GetUIText(int count) {

			string retStr = string.Empty;
			if(count >= 0) {
				System.TimeSpan t = new System.TimeSpan(0,count,0);
				var hours = t.Hours;

				if(hours != 0) {
					var hourFormatt = Language.Get("TimerFormat.OnlyHours","Common");
					retStr = string.Format(hourFormatt,hours);

				} else {
					var minutesFomatt = Language.Get("TimerFormat.OnlyMinutes","Common");
					retStr = string.Format(minutesFomatt,t.Minutes);
				}
			}
			return retStr;
		}
	}
}
