/*
 * Card behaviour that only stores the product UI passed to Init and exposes a public root
 * transform.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class UIAnimatedCard : MonoBehaviour {

	public RectTransform uiProductRoot;

	protected UIBaseProduct uiProduct;
	public UIBaseProduct	UIProduct { get { return uiProduct; } }

	public void Init(UIBaseProduct uiProduct) {
		this.uiProduct = uiProduct;	
	}
}
