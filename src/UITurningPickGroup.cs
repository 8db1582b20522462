/*
 * Lays out a row of pickable panels and animates the row in DOTween phases when one is clicked.
 * First every panel folds to equal spacing. Next the list is reordered by the picked panel's
 * offset from the middle, and the picked panel is highlighted while the others darken. Finally the
 * picked panel unfolds to its wide width at the centre and its neighbours are pushed aside. The
 * order of _elements is the layout order that the position math reads, callbacks mark each phase,
 * and the other panels' buttons are re-enabled only after the unfold.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.Utilities;
using DG.Tweening;
using UnityEngine;
using Random = UnityEngine.Random;

public class UITurningPickGroup : MonoBehaviour {
	public float                  RebuildDelay;
	public Action                 OnFold, OnUnfold, OnTurnaround, OnUnfoldComplete;
	private List<UITurningPickElement> _elements = new List<UITurningPickElement>();

	private UITurningPickElement _previousPickedElement;
	private UITurningPickElement _pickedElement;

	private float _elementFoldedWidth;
	private float _elementUnfoldedWidth;

	[Header("TweeningSettings")]
	public float              TransitionDuration = .5f;
	public float              ExtraPauseDuration = .2f;
	public AnimationCurve     HidingMovement     = AnimationCurve.EaseInOut(0, 0, 1, 1);
	public AnimationCurve     TurnaroundMovementDefault  = AnimationCurve.EaseInOut(0, 0, 1, 1);
	public AnimationCurve     TurnaroundMovementPick  = AnimationCurve.EaseInOut(0, 0, 1, 1);
	public AnimationCurve     ShowingMovement    = AnimationCurve.EaseInOut(0, 0, 1, 1);
	public AnimationCurve 	  PickPanelHide		 = AnimationCurve.EaseInOut(0, 0, 1, 1);
	public AnimationCurve 	  PickPanelShow		 = AnimationCurve.EaseInOut(0, 0, 1, 1);
	public AnimationCurve 	  PickPanelHideExtraScale		 = AnimationCurve.EaseInOut(0, 0, 1, 0);
	
	public AnimationCurve 	  AcceptButtonHide		 = AnimationCurve.EaseInOut(0, 0, 1, 1);
	public AnimationCurve 	  AcceptButtonShow		 = AnimationCurve.EaseInOut(0, 0, 1, 1);
	
	public AnimationCurve 	  DeclineButtonHide		 = AnimationCurve.EaseInOut(0, 0, 1, 1);
	public AnimationCurve 	  DeclineButtonShow		 = AnimationCurve.EaseInOut(0, 0, 1, 1);

	public Color DarkenedColor = Color.gray;

	private void Start() {
		var elems = GetComponentsInChildren<UITurningPickElement>();
		foreach (var element in elems) {
			AddElement(element);
		}
		
		RebuildElements(true);
	}
	public void AddElement(UITurningPickElement element) {
		if (_elements.Contains(element)) {
			return;
		}
		
		_elements.Add(element);
		// Each added element overwrites these widths, so the layout assumes every element has the
		// same folded and unfolded widths.
		_elementFoldedWidth = element.FoldedWidth;
		_elementUnfoldedWidth = element.UnfoldedWidth;

		element.button.onClick.AddListener(() => {
			PickElement(element);
		});
		
		element.SetFoldState(true, true);
	}
    public void ClearElements() {
	    foreach (var el in _elements) {
		    el.panelBackground.color = Color.white;
		    el.button.image.color = Color.white;

		    el.glow.color = UnityEngine.Color.white.SetAlpha(0);
		    
		    el.transform.localScale = Vector3.one;
		    
		    el.SetButtonsInteractability(true);
	    }
	    
	    // With both pick references cleared, the next pick is treated as a first pick, with no
	    // fold delay and no previous panel to fold back.
	    _previousPickedElement = null;
	    _pickedElement = null;
	    _elements.Clear();
    }
    public void PickElement(UITurningPickElement element) {
	    // The previous pick decides whether the rebuild routine adds its extra waits, and it is
	    // folded back first.
	    _previousPickedElement = _pickedElement;
	    _pickedElement = element;
	    RebuildElements(false);
    }

    public void RebuildElements(bool instantly)
    {
	    if (instantly) {
		    for (int i = 0; i < _elements.Count; i++) {
			    // Instant placement uses folded spacing only, shifted left by a third of a folded
			    // width. For example, 5 elements of width 100 give X = i*100 - 183.3.
			    _elements[i].RectTransform.anchoredPosition = new Vector2(GetNativePos(i, false) - _elementFoldedWidth/3f, 0);
		    }
	    } else {
		    StartCoroutine(RebuildElementsRoutine());
	    }
    }

    /// <summary>
    /// Returns i*F minus half of (N-2) folded widths, and also minus half an unfolded width when
    /// requested. For example, with N=5, F=100 and U=300, i=0 gives -300 and i=2 gives -100. Adding
    /// F, as Fold does, gives -200..200, centred on 0.
    /// </summary>
    private float GetNativePos(int elementInd, bool withUnfolded = true) {
		return elementInd * _elementFoldedWidth - (_elementFoldedWidth * (_elements.Count-2) / 2 + (withUnfolded ? _elementUnfoldedWidth / 2 : 0));
    }

	private IEnumerator RebuildElementsRoutine() {
		// For an even count this is the right of the two centre slots; for example, 4 elements
		// give index 2.
		int middleInd = _elements.Count/2;
		
		float intervalTime = TransitionDuration + ExtraPauseDuration;

		foreach (var el in _elements) {
			el.SetButtonsInteractability(false);
		}

		// On a first pick neither wait runs, so fold and turnaround start in the same frame. With
		// durations .5 and .2, the unfold starts at 0.7 s and buttons come back at 1.3 s.
		if (_previousPickedElement != null) {
			yield return new WaitForSeconds(RebuildDelay);
		}
		
		Fold();
		if (_previousPickedElement != null) {
			yield return new WaitForSeconds(intervalTime);	
		}

		Turnaround(middleInd);
		yield return new WaitForSeconds(intervalTime);
		
		Unfold(middleInd);
		yield return new WaitForSeconds(TransitionDuration + 0.1f);
		
		// The picked element's buttons stay disabled, so it can't be picked again until another
		// element is picked.
		foreach (var el in _elements)
		{
			if (el != _pickedElement)
			{
				el.SetButtonsInteractability(true);
			}
		}

		if (OnUnfoldComplete != null) OnUnfoldComplete();
	}

	private void Turnaround(int middleInd) {
		if (OnTurnaround != null) OnTurnaround();

		// A positive shift means the picked element currently sits to the right of the middle
		// slot.
		int shift = _elements.IndexOf(_pickedElement)-middleInd;
		
		// Elements on the side away from the pick are sent to the back of the draw order; the one
		// nearest the middle ends up in front of the others.
		if (shift > 0) {
			for (int i = middleInd-1; i >= 0; i--) {
				_elements[i].RectTransform.SetAsFirstSibling();
			}
		} else {
			for (int i = middleInd+1; i < _elements.Count; i++) {
				_elements[i].RectTransform.SetAsFirstSibling();
			}
		}

		// The list is reordered by the picked element's offset. Unfold then moves middleInd to the
		// centre and unfolds the picked element, so the two must coincide.
		_elements = _elements.Shift(-shift);

		for (int i = 0; i < _elements.Count; i++) {
			// With a nonzero shift, the middle panel and the panels on the side given by the
			// shift's sign get the pick curve; with a shift of 0, all panels use the default
			// curve.
			bool isPickObj = shift < 0 && i >= middleInd || shift > 0 && i <= middleInd;
			_elements[i].RectTransform.DOAnchorPosX(GetNativePos(i) + _elementFoldedWidth, TransitionDuration).SetEase(isPickObj ? TurnaroundMovementPick : TurnaroundMovementDefault);
		}

		foreach (var el in _elements)
		{
			el.panelBackground.DOColor(el != _pickedElement ? DarkenedColor : Color.white, TransitionDuration * 0.5f);
			el.button.image.DOColor(el != _pickedElement ? DarkenedColor : Color.white, TransitionDuration * 0.5f);
			el.glow.DOColor(el != _pickedElement ? Color.white.SetAlpha(0) : Color.white, TransitionDuration * 0.5f);
		}
		
		//анимация увеличения цветового центрального блока 
		_pickedElement.transform.DOScale(1.05f, TransitionDuration).SetEase(PickPanelShow);
		
		// Making it the last sibling draws the picked panel above all the others.
		_pickedElement.RectTransform.SetAsLastSibling();
	}

	#region Animations
	private void Fold() {
		if (OnFold != null) OnFold();
		// Only the previous pick is folded explicitly; the other elements are expected to be
		// folded already.
		if (_previousPickedElement) {
			_previousPickedElement.SetFoldState(true);
		}
		
		for (int i = 0; i < _elements.Count; i++) {
			_elements[i].RectTransform.DOAnchorPosX(GetNativePos(i) + _elementFoldedWidth, TransitionDuration).SetEase(HidingMovement);
		}
	}
	private void Unfold(int middleInd) {
		if (OnUnfold != null) OnUnfold();
		_pickedElement.SetFoldState(false);
		// Unfold targets are 0 for the middle, GetNativePos(i) for the left panels, and that plus
		// U-F for the right panels. With N=5, F=100 and U=300 this gives -300, -200, 0, 200 and
		// 300, which leaves room for the wide middle panel.
		_elements[middleInd].RectTransform.DOAnchorPosX(0, TransitionDuration).SetEase(ShowingMovement);
		
		for (int i = 0; i < middleInd; i++) {//ДО перерыва
			_elements[i].RectTransform.DOAnchorPosX(GetNativePos(i), TransitionDuration).SetEase(ShowingMovement);
		}
		for (int i = middleInd+1; i < _elements.Count; i++) {//ПОСЛЕ перерыва
			_elements[i].RectTransform.DOAnchorPosX(GetNativePos(i) + _elementUnfoldedWidth - _elementFoldedWidth, TransitionDuration).SetEase(ShowingMovement);
		}
	}
	#endregion
}
