/*
 * Attaches a dialogue bubble to a character at that character's dialogue offset and shows it; Hide
 * forgets the character. It also toggles an optional spots child.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIDialogueBubbleCharacterPoints : UIMapAttachedElement {
	public GameObject Spots;

	private Transform _character;

	public void Show(CharacterSystem.BaseCharacter baseCharacterController)
	{
		_character = baseCharacterController.transform;
		SetTarget(baseCharacterController.transform, baseCharacterController.dialogueOffset);
		gameObject.SetActive(true);
	}

	[ContextMenu("Run")]
	public void TestBubble() {
	}

	public void Hide()
	{
		_character = null;
		gameObject.SetActive(false);
	}

	public void EnableSpots(bool value)
	{
		// Returns early when no spots object is assigned or it is already in the requested state.
		// Note that activeInHierarchy also reads false when a parent is inactive.
		if (Spots == null || Spots.activeInHierarchy == value)
		{
			return;
		}
		
		Spots.SetActive(value);
	}
}
