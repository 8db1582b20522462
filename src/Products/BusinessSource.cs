/*
 * Product source that unlocks a named business item for free construction. It supplies its UI
 * prefab from the asset bundle, or else from the reward prefabs resource folder.
 */
using Business;
using UnityEngine;
using Products;

// Produces BusinesItem anvailable for constuction (buildWindow)
namespace Products {
	[CreateAssetMenu(menuName = "Products/Sources/BusinessSource")]
	public class BusinessSource : ProductSource {

		[SerializeField]
		protected string				m_BusinessName;

		[SerializeField]
		protected AssetBundleGameObject m_Prefab;
		
		public string BusinessName {
			get { return m_BusinessName; }
		}

		public override UIBaseProduct GetUI() {
			var prefab = m_Prefab.GetSource();
			if(prefab) {
				return prefab.GetComponent<UIBaseProduct>();
			}

			var resPrefab = ResourceManager.GetResource<GameObject>(ProductsConstants.PRODUCTS_REWARD_PREFABS_PATH,m_Prefab.name);

			return resPrefab ? resPrefab.GetComponent<UIBaseProduct>() : null;
		}

		/// <summary>
		/// Count is ignored. The item found by m_BusinessName in the build manager is simply
		/// switched to AvailableFree.
		/// </summary>
		public override void DoAction(int count) {

			var  item = MonoSingleton<GameController>.Instance.BuildManager.GetItemWithName(m_BusinessName);
			     item.state = Business.BusinessItem.State.AvailableFree;
		}
	}
}
