/*
 * Base chest view. It stores the chest's products and exposes toggles for button interactability,
 * open-button visibility and canvas sorting override; each toggle reads false and ignores writes
 * when its component is missing. Open, Close and Click raise the matching event through
 * EventHelper.SafeCall, passing this chest. AssetBundleUIChestObject is the serializable
 * AssetBundleComponent type bound to UIChest.
 */
using System;
using System.Collections.Generic;
using Products;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class AssetBundleUIChestObject : AssetBundleComponent<UIChest> { }

public class UIChest : MonoBehaviour
{
	public TMP_Text progressInfo;
	public UIProgressBar progressBar;

	[SerializeField]
	protected Button button;
	[SerializeField]
	protected Button openButton;
	[SerializeField]
	protected Canvas m_Canvas;

	public bool Interactable
	{
		get { return button && button.interactable; }
		set
		{
			if (button)
			{
				button.interactable = value;
			}
		}
	}

	public bool IsOpenButtonOn
	{
		get { return openButton && openButton.gameObject.activeSelf; }
		set
		{
			if (openButton)
			{
				openButton.gameObject.SetActive(value);
			}
		}
	}

	public bool OverrideSorting
	{
		get { return m_Canvas && m_Canvas.overrideSorting; }
		set
		{
			if (m_Canvas)
			{
				m_Canvas.overrideSorting = value;
			}
		}
	}

	public bool useButton = true;

	protected List<Product> m_Products = new List<Product>();

	public event Action<UIChest> OnClick;

	public event Action<UIChest> OnOpen;

	public event Action<UIChest> OnClose;

	public List<UIBaseProduct> UIProducts => m_UIProducts;

	public List<Product> Products => m_Products;

	protected List<UIBaseProduct> m_UIProducts = new List<UIBaseProduct>();

	public virtual void Init(List<Product> products)
	{
		// Stores the caller's list reference rather than a copy, so Products returns that same
		// list.
		m_Products = products;
	}

	public virtual void Open()
	{
		EventHelper.SafeCall(OnOpen, this);
	}

	public virtual void Close()
	{
		EventHelper.SafeCall(OnClose, this);
	}

	public virtual void Click()
	{
		EventHelper.SafeCall(OnClick, this);
	}

	protected T InstantiateClone<T>(T prefab, Transform parent, Sibling sibling, bool active = true) where T : UnityEngine.Object
	{
		// Passes this view as the owner to InstantiateExtension.InstantiateClone, with Sibling
		// telling it where among the parent's children the clone goes.
		return InstantiateExtension.InstantiateClone(this, prefab, parent, sibling, active);
	}
}
