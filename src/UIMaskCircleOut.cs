/*
 * Circle mask transition. PlayMask shows the mask and backdrop and shrinks the mask to zero.
 * HideMask grows it back to full size, then a coroutine waiting the same Duration deactivates
 * both.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class UIMaskCircleOut : MonoBehaviour
{
	public Image Mask;
	public GameObject Back;
	public float Duration = 2.0f;
	public AnimationCurve Curve = AnimationCurve.EaseInOut(0.0f, 0.0f, 1.0f, 1.0f);

	public void HideMask ()
	{
		// Resets to zero first, so the grow always starts from nothing wherever PlayMask left the
		// mask.
		Mask.transform.localScale = Vector3.zero;
		Mask.transform.DOScale(Vector3.one, Duration).SetEase(Curve);
		StartCoroutine(WaitHideMask());
	}

	public void PlayMask()
	{
		Mask.gameObject.SetActive(true);
		Back.SetActive(true);

		Mask.transform.localScale = Vector3.one;
		Mask.transform.DOScale(Vector3.zero, Duration).SetEase(Curve);
	}

	IEnumerator WaitHideMask()
	{
		yield return new WaitForSeconds(Duration);
		Mask.gameObject.SetActive(false);
		Back.SetActive(false);
	}
}
