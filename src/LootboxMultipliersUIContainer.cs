/*
 * Asset holding a serialized list that pairs each buff type with a UI buff element and a text,
 * exposed through the getter-only Multipliers.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "Scriptable Objects/LootboxMultipliersUIContainer")]
public class LootboxMultipliersUIContainer : ScriptableObject
{
	[SerializeField] List<MultiplierData> multipliers = new List<MultiplierData>();

	public List<MultiplierData> Multipliers => multipliers;

	[System.Serializable]
	public class MultiplierData
	{
		public BuffType type;
		
		public UIBuffElement buffElement;
		
		public string text;
	}
}
