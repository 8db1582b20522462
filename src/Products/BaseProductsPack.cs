using System.Collections.Generic;
using UnityEngine;

namespace Products
{
	/// <summary>
	/// Asset holding a set of products under a key; using the pack uses every product in it.
	/// </summary>
	public abstract class BaseProductsPack : ScriptableObject
	{
		[SerializeField] protected string m_Key;
		[SerializeField] protected string m_SourceId;

		public string Key
		{
			get { return string.IsNullOrEmpty(m_Key) ? name : m_Key; }
		}

		/// <summary>
		/// Analytics id of the pack; the type id tells what kind of source it is.
		/// </summary>
		public string SourceId
		{
			get { return m_SourceId; }
		}

		public virtual int SourceTypeId
		{
			get { return -1; }
		}

		public abstract List<BaseProduct> GetBaseProducts();

		/// <summary>
		/// Products that cannot be used now (for example lives when lives are full) are skipped.
		/// </summary>
		public virtual void Use()
		{
			foreach (var product in GetBaseProducts())
			{
				if (product.CanBeUsed())
				{
					product.Use();
				}
			}
		}
	}
}
