/*
 * Shows the coin compensation for a duplicate lootbox item, clamping non-positive amounts to 0.
 */
using TMPro;
using UnityEngine;

public class UILootboxDuplicateCompensation : MonoBehaviour
{
	[SerializeField]
	private TextMeshProUGUI coinsText;

	public int CoinsCount {
		set {
            coinsText.text = value <= 0 ? 0.ToString() : value.ToString();
		}
	}
}
