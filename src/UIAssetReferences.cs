using UnityEngine;
using System.Linq;

// объект, который хранит ссылки на ассеты
public class UIAssetReferences : MonoBehaviour
{
	public BaseAssetReference[] references; // тут задаются все ссылки на ассеты, используются UISpriteAssetReference, из них можно загружать любой тип ассета		

	private bool m_loaded; // проверка, чтобы 2 раза не загружался ассет

	public virtual void LoadAssets()
	{
		// The flag is set before the loop, so a second call does nothing until Clear resets it.
		if ( m_loaded )
			return;

		m_loaded = true;

		for ( int i = 0; i < references.Length; i++ )
		{
			references[i].LoadObject(); // загружается по всем ссылкам в references
		}
	}

	public virtual void Clear()
	{
		m_loaded = false;
		for ( int i = 0; i < references.Length; i++ )
		{
			references[i].Clear();
		}
	}

	public void FillData() // для удобства заполнения данными
	{
		// Inactive children are included; references whose NeedLoad returns false are left out.
		references = GetComponentsInChildren<BaseAssetReference>( true ).Where( x => x.NeedLoad() == true ).ToArray();
	}

	/// <summary>
	/// Unity calls Reset when the component is added or reset in the editor, so references fill in
	/// automatically.
	/// </summary>
	public void Reset()
	{
		FillData();
		var comp = GetComponent<UIBaseWindow>(); // этот объект обычно хранится как компонент объекта UIBaseWindow
		if ( comp )
			comp.assetReferences = this;
	}
}
