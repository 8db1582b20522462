/*
 * Product source that adds hearts through the game controller and refuses once the hearts limit is
 * reached. It finds its UI prefab in the asset bundle or the reward prefabs resource folder.
 */
using UnityEngine;
using Products;

namespace Products {
	[CreateAssetMenu(menuName = "Products/Sources/LivesSource")]
	public class LivesSource : ProductSource {
		[SerializeField]
		protected AssetBundleGameObject m_Prefab;

		public override UIBaseProduct GetUI() {
			var prefab = m_Prefab.GetSource();
			if(prefab) {
				return prefab.GetComponent<UIBaseProduct>();
			}

			var resPrefab = ResourceManager.GetResource<GameObject>(ProductsConstants.PRODUCTS_REWARD_PREFABS_PATH,m_Prefab.name);

			return resPrefab ? resPrefab.GetComponent<UIBaseProduct>() : null;
		}
		/// <summary>
		/// The hearts are credited with CurrencySource.None rather than with this source's Source.
		/// </summary>
		public override void DoAction(int count) {
			MonoSingleton<GameController>.Instance.AddHearts(count, CurrencySource.None);
		}

		/// <summary>
		/// This check has a side effect: at the limit it opens the lives-full popup before
		/// returning false.
		/// </summary>
		public override bool CanBeDone() {
			if(MonoSingleton<GameController>.Instance.IsHeartsLimitReached()) {
				var windowLovesFull = UIMainController.Instance.GetWindow<UILivesFullPopup>("LivesFullPopup");
				windowLovesFull.OpenWindow();
				return false;
			}
			return base.CanBeDone();			
		}
	}
}
