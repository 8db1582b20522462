/*
 * Asset describing a player segment: a multiplier, a buffed multiplier, balance ranges and a list
 * of conditions that must all hold for the segment to be active.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Cutscene;
using UnityEngine;

namespace PiggyBank
{
	[Serializable]
	[CreateAssetMenu(menuName = "SpecialEvent/SegmentEventItem")]
	public class Segment : ScriptableObject
	{

		[HideInInspector] public List<ConditionNode> conditions = new List<ConditionNode>();
		[SerializeField] protected int m_Multipler;
		[SerializeField] protected int m_BaffMultipler;
		public List<Balance> balance = new List<Balance>();

		public bool isForDepositors
		{
			get { return IsActive(); }
		}

		public int Multipler
		{
			get { return m_Multipler; }
		}

		public int BaffMultipler
		{
			get { return m_BaffMultipler; }
		}

		/// <summary>
		/// Each condition is cast to DepositorConditionNode as it is visited; the first false state
		/// ends the check, and an empty list counts as active.
		/// </summary>
		public bool IsActive()
		{
			foreach (DepositorConditionNode node in conditions)
			{
				bool value = node.GetState();
				if (!value)
				{
					return false;
				}
			}
			return true;
		}
	}
}
