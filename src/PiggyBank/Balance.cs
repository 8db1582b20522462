/*
 * Serializable piggy bank balance with start, minimum and maximum values plus an in-app product
 * key.
 */
using UnityEngine;

namespace PiggyBank
{
	[System.Serializable]
	public struct Balance
	{
		public int StartValue;
		public int MinValue;
		public int MaxValue;
		public string IapProductKey;
	}
}
