/*
 * A Unity asset that describes what a product grants: an id, a product id and name, and a currency
 * source. DoAction grants a count, GetUI builds the product's display, and the virtual helpers
 * give defaults that subclasses may replace.
 */
using UnityEngine;

namespace Products
{
	public abstract class ProductSource : ScriptableObject
	{
		[SerializeField] protected string m_Id;
		[SerializeField] protected int m_ProductId;
		[SerializeField] protected string m_ProductName;
		[SerializeField] protected CurrencySource Source;
		public string Id { get { return m_Id; } }
		public int ProductId { get { return m_ProductId; } }
		public string ProductName { get { return m_ProductName; } }

		public virtual bool CanBeDone()
		{
			return true;
		}

		public virtual string ConvertProductValueToText(int value)
		{
			return value.ToString();
		}

		public virtual BaseReward ConvertToBaseReward(int value, CurrencySource? source = null)
		{
			return null;
		}

		/// <summary>
		/// Counts of one or less show nothing. For example, 1 gives an empty string and 3 gives
		/// "3".
		/// </summary>
		public virtual string GetUIText(int count)
		{
			return count <= 1 ? string.Empty : count.ToString();
		}

		public abstract void DoAction(int count);

		public abstract UIBaseProduct GetUI();
	}
}
