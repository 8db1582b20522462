/*
 * Level-editor action that places a goods kit. Each chip color comes from one dropdown, and the
 * cover type comes from another dropdown.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

namespace Match3Engine.Creator
{
	public class GoodskitAction : BaseCreatorAction
	{

		int[] kitChips;

		public TMP_Dropdown[] colorDropdowns;
		public Image[]colorImages;
		public Sprite[] sprites;

		//Code dropdown for coverType field here. Can't create a nice enum editor otherwise.
		public TMP_Dropdown coverTypeDropdownInput;

		/// <summary>
		/// Shows, for each color image, the sprite indexed by its dropdown's value. colorDropdowns
		/// must have at least as many entries as colorImages.
		/// </summary>
		public void OnChangeDropdown()
		{
			for (int i = 0; i < colorImages.Length; i++)
			{
				int dropdownValue = colorDropdowns[i].value;
				colorImages[i].sprite = sprites[dropdownValue];
			}
		}

		public override void DoAction(CreatorSlot slot)
		{
			if (!slot.exist || slot.passable || slot.hasTransporter)
			{
				return;
			}
			// Dropdown values are shifted down by one, so option 0 becomes -1 in the kit.
			kitChips = System.Array.ConvertAll<TMP_Dropdown, int>(colorDropdowns,
				x => x.value - 1);
			CreatorFieldAssistant.main.Ischanged = true;
			slot.AddGoodsKit(kitChips, coverTypeDropdownInput.value);
		}
	}
}
