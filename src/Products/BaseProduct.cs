/*
 * Base class for a serializable reward product. It keeps an amount in a Unity-serialized field and
 * an optional parent pack, and declares abstract hooks to use the product, check whether it can be
 * used and track actions.
 */
using System;
using UnityEngine;

namespace Products
{
	[Serializable]
	public abstract class BaseProduct
	{
		[SerializeField] protected int m_Count;

		public int Count
		{
			get { return m_Count; }
			set { m_Count = value; }
		}
        
		protected BaseProductsPack m_ParentProductsPack;
        
        public virtual BaseProductsPack ParentProductsPack
        {
            get { return m_ParentProductsPack; }
            set { m_ParentProductsPack = value; }
        }

        public abstract void Use();
		public abstract bool CanBeUsed();
		public abstract void Track(int productActionId);
		public abstract void Track(int productActionId, string adsPlacement);
		public abstract void Track(int productActionId, int count);
	}
}
