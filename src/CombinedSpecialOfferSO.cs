using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Preset of a combined offer: besides its own popup it holds the presets of its mini packs,
/// found by the pack's asset name.
/// </summary>
[CreateAssetMenu(menuName = "SpecialOffers/CombinedSpecialOfferSO")]
public class CombinedSpecialOfferSO : SpecialOfferSO
{
	[SerializeField] private List<SpecialOfferSO> packs = new List<SpecialOfferSO>();

	public SpecialOfferSO GetPackSO(string assetName)
	{
		return packs.Find(x => x.name == assetName);
	}
}
