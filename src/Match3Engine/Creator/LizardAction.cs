/*
 * Level-editor action that puts or removes a lizard hole. The field's lizard grid holds the
 * current state, and SetLizard returns early when the slot already matches the request, so
 * repeated Add or Remove clicks have no effect.
 */
using UnityEngine;

namespace Match3Engine.Creator
{
	public class LizardAction : BaseCreatorAction
	{
		public int lizardId = 0;
		public bool lizardPlus;
		public CreatorActionType creatorActionType;
		public override void DoAction(CreatorSlot slot)
		{
			CreatorFieldAssistant.main.Ischanged = true;
			Field field = FieldAssistant.main.field;
			// The grid value decides Toggle; Add and Remove ignore it and pass a fixed value.
			bool hasLizard = field.lizard[slot.Slot.x, slot.Slot.y];
			switch (creatorActionType)
			{
				case CreatorActionType.Toggle:
					if (ResourceManager.GetGeneralSettings().DebugMode2)
						Debug.Log("Toogle action, hasLizard " + hasLizard + " ");
					SetLizard(!hasLizard, slot);
					break;
				case CreatorActionType.Add:
					if (ResourceManager.GetGeneralSettings().DebugMode2)
						Debug.Log("Add action");
					SetLizard(true, slot);
					break;
				case CreatorActionType.Remove:
					if (ResourceManager.GetGeneralSettings().DebugMode2)
						Debug.Log("Remove action");
					SetLizard(false, slot);
					break;
			}
		}

		/// <summary>
		/// Sets the lizard state of the slot. Adding writes the grid flag, spawns the prefab named
		/// from lizardId, attaches a LizardHole and copies the id and plus flag. Removing clears
		/// the flag and destroys the hole if one is found.
		/// </summary>
		public void SetLizard(bool value, CreatorSlot slot)
		{
			Slot baseSlot = slot.Slot;
			Field field = FieldAssistant.main.field;
			bool hasLizard = field.lizard[slot.Slot.x, slot.Slot.y];

			if (ResourceManager.GetGeneralSettings().DebugMode2)
				Debug.Log("Set lizard,  value" + value + ", hasLizard " + hasLizard + " ");

			if (value)
			{
				if (hasLizard)
					return;

				if (ResourceManager.GetGeneralSettings().DebugMode2)
					Debug.Log("Put lizard ");
				field.lizard[slot.Slot.x, slot.Slot.y] = true;
				// Negative ids load the "Lizard0" prefab; other ids use their own number, for
				// example 2 loads "Lizard2".
				GameObject go = ContentAssistant.main.GetItem("Lizard" + (lizardId < 0 ? "0" : lizardId + ""));
				go.transform.position = baseSlot.transform.position;
				go.name = "Lizard" + (lizardId < 0 ? "0" : lizardId + "") + "_" + slot.Slot.x + "x" + slot.Slot.y;
				go.transform.parent = baseSlot.transform;

				// The LizardHole component is added here at runtime and then fetched to configure
				// it.
				go.AddComponent<LizardHole>();
				LizardHole lizard = go.GetComponent<LizardHole>();
				if (ResourceManager.GetGeneralSettings().DebugMode2)
					Debug.Log("Slot" + baseSlot);

				lizard.slot = baseSlot;
				lizard.color = lizardId;
				lizard.plus = lizardPlus;
				// Only an id of exactly -1 tints the sprite black. Other negative ids still load
				// "Lizard0" but stay white.
				lizard.gameObject.GetComponent<SpriteRenderer>().color
					= lizardId==-1 ? Color.black : Color.white;


			}
			else
			{
				if (ResourceManager.GetGeneralSettings().DebugMode2)
					Debug.Log("Delete lizard ");

				if (!hasLizard)
					return;
				// The grid flag is cleared even when no LizardHole child is found.
				field.lizard[slot.Slot.x, slot.Slot.y] = false;
				LizardHole holderExcessive = baseSlot.GetComponentInChildren<LizardHole>();
				if (holderExcessive)
					Object.Destroy(holderExcessive.gameObject);
			}
		}
	}
}
