/*
 * Applies a TextStyleBase either to this object's TMP_Text or to every TMP_Text below it, using
 * the assigned style or one looked up by styleName under "TextStyles".
 */
using System.Linq;
using TMPro;
using UnityEngine;

public class TextStyleComponent : MonoBehaviour
{
	protected TMP_Text _text;
	protected System.Collections.Generic.List<TMP_Text> _childTexts;

	public bool applyOnAwake;
	public bool applyToChilds;
	public string styleName;
	public TextStyleBase textStyle;

	private TextStyleBase _cachedStyle;

	public TMP_Text Text
	{
		get { return _text ?? ( _text = GetComponent<TMP_Text>() ); }
	}

	private void Awake()
	{
		// Gathered once here, without inactive children, so texts added later are not styled.
		_childTexts = GetComponentsInChildren<TMP_Text>().ToList();
		if ( applyOnAwake )
			ApplyStyle();
	}

	[ContextMenu("Apply Style")]
	public void ApplyStyle()
	{
		_cachedStyle = textStyle ?? ResourceManager.GetResource<TextStyleBase>( "TextStyles", styleName );
		if ( applyToChilds )
		{
			// The list is built here if ApplyStyle runs before Awake; each child's mesh is rebuilt
			// at once so the new style shows.
			foreach ( var text in _childTexts ?? ( _childTexts = GetComponentsInChildren<TMP_Text>().ToList() ) )
			{
				_cachedStyle.ApplyStyle( text );
				text.ForceMeshUpdate();
			}
		}
		else if ( Text != null && _cachedStyle != null )
			_cachedStyle.ApplyStyle( Text );
	}
}
