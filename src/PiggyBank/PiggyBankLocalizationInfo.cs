/*
 * Serializable localization settings that format the piggy bank's main and confirm texts from a
 * sheet key, the current amount and the assigned Balance range; Balance must be set before either
 * description is read.
 */
using System;
using UnityEngine;

namespace PiggyBank
{
	[Serializable]
	public class PiggyBankLocalizationInfo
	{
		protected int m_Current;
		[SerializeField] protected string m_SheetKey;
		[SerializeField] protected string m_MainDescriptionKey;
		[SerializeField] protected string m_ConfirmDescriptionKey;

		public int Current
		{
			get { return m_Current; }
			set { m_Current = value; }
		}

		[field: HideInInspector]
		public Balance Balance
			{ get; set; }

		public string MainDescription
		{
			get
			{
				// Format arguments are {0} current, {1} minimum, {2} maximum plus one, {3} amount
				// left to reach that, {4} amount above minimum; with Current 150, MinValue 100,
				// MaxValue 299 they are 150, 100, 300, 150, 50.
				return string.Format(Language.Get(m_MainDescriptionKey, m_SheetKey), m_Current, Balance.MinValue, Balance.MaxValue + 1,
						Balance.MaxValue + 1 - m_Current, m_Current - Balance.MinValue);
			}
		}

		public string ConfirmDescription
		{
			get
			{
				return string.Format(Language.Get(m_ConfirmDescriptionKey, m_SheetKey), m_Current, Balance.MinValue, Balance.MaxValue + 1,
						Balance.MaxValue + 1 - m_Current, m_Current - Balance.MinValue);
			}
		}
	}
}
