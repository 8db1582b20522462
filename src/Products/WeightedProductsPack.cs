/*
 * Weighted pack asset that copies its products into a WeightedList and remembers the last picked
 * index. It also declares the weighted product types it holds.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Products {
	[CreateAssetMenu(menuName = "Products/Packs/WeightedPack")]
	public class WeightedProductsPack : BaseGenericProductsPack<WeightedProduct> {
		//Using this just to store random indexes without modification of nested pack
		protected WeightedList<WeightedProduct> m_WeightedProducts = new WeightedList<WeightedProduct>();
		/// <summary>
		/// Stays -1 until something assigns RandomIndex, as NestedWeightedProductsPack does on
		/// every pick.
		/// </summary>
		protected int m_RandomIndex = -1;


		public WeightedList<WeightedProduct> WeightedProducts {
			get { return m_WeightedProducts;}
		}
		public virtual int RandomIndex {
			get {return m_RandomIndex;}
			set {m_RandomIndex = value;}
		}

		/// <summary>
		/// Base OnEnable runs first, then the list is rebuilt from m_Products; clearing avoids
		/// duplicates when the asset is enabled again.
		/// </summary>
		protected override void OnEnable() {
			base.OnEnable();

			m_WeightedProducts.Clear();
			m_WeightedProducts.AddRange(m_Products);
		}

	}


	[System.Serializable]
	public class WeightedProduct : Product,IWeightObject {
		[SerializeField]
		protected float m_Weight;

		public float Weight {get {return m_Weight;}}
	}

	public class WeightedProductWithCompensation : WeightedProduct {
		[SerializeField]
		protected int m_Compensation;
		
		/// <summary>
		/// The value is stored as an int but returned as a float.
		/// </summary>
		public float Compensation { get { return m_Compensation;}}

	}
}
