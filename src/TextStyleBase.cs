/*
 * Abstract ScriptableObject style that subclasses apply to a TextMeshPro text element.
 */
using TMPro;
using UnityEngine;

public abstract class TextStyleBase : ScriptableObject
{
	public abstract void ApplyStyle( TMP_Text textElement );
}
