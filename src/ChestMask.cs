/*
 * Highlights a chest with a tweened overlay. SetClickCallback plays the show tween, shows the text
 * and puts the beams at mainTarget. It also swaps the button's click event for a new one that runs
 * the given callback and then deactivates this object. ResetClickCallback plays the hide tween,
 * puts back the click event captured in Awake, and hides the text and beams. Awake must run before
 * either call, because it caches that event and the tween list. With shouldCameraFreeze set,
 * enabling the object freezes the camera and disabling it unfreezes it.
 */
using System.Collections.Generic;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class ChestMask : MonoBehaviour
{
	[Header("Sorting"), SerializeField]
	private Canvas canvas;
	public bool shouldCameraFreeze;

	[Header("Text"), SerializeField]
	private TMP_Text text;

	[Header("Button"), SerializeField]
	private Button button;

	private Button.ButtonClickedEvent cachedCallback;

	[Header("Beams")]
	public Transform mainTarget;

	[SerializeField]
	private Transform beams;


	private List<DOTweenAnimation> tweeners;

	[SerializeField]
	private string showChestTweenId = "show_chest";

	[SerializeField]
	private string hideChestTweenId = "hide_chest";

	public bool OverrideSorting
	{
		get { return canvas && canvas.overrideSorting; }
		set
		{
			if (canvas)
			{
				canvas.overrideSorting = value;
			}
		}
	}

	public bool IsTextEnabled
	{
		get { return text && text.gameObject.activeSelf; }
		set
		{
			if (text)
			{
				text.gameObject.SetActive(value);
			}
		}
	}

	private void Awake()
	{
		// Holds the button's original event object. SetClickCallback replaces the event rather
		// than clearing it, so this object stays intact for ResetClickCallback to restore.
		cachedCallback = button.onClick;
		tweeners = new List<DOTweenAnimation>(GetComponents<DOTweenAnimation>());
	}

	private void OnEnable()
	{
		if (shouldCameraFreeze)
		{
			CameraController.Instance.IsFreezed = true;
		}
	}

	private void OnDisable()
	{
		if (shouldCameraFreeze)
		{
			CameraController.Instance.IsFreezed = false;
		}
	}

	public void SetClickCallback(UnityAction callback)
	{
		// Find returns null when no DOTweenAnimation on this object has the id, and then the tween
		// step is skipped.
		DOTweenAnimation tween = tweeners.Find(x => x.id == showChestTweenId);

		if (tween)
		{
			tween.DORestartById(showChestTweenId);
			tween.DOPlayById(showChestTweenId);
		}

		if (text)
		{
			text.gameObject.SetActive(value: true);
		}

		if (button)
		{
			button.onClick = new Button.ButtonClickedEvent();
			button.onClick.AddListener(callback);
			// Listeners run in the order they were added, so the callback runs before the object
			// is deactivated. Deactivation then triggers OnDisable, which unfreezes the camera
			// when shouldCameraFreeze is set.
			button.onClick.AddListener(() => gameObject.SetActive(value: false));
		}

		if (beams && mainTarget)
		{
			beams.transform.position = mainTarget.position;
			beams.gameObject.SetActive(value: true);
		}
	}

	public void ResetClickCallback()
	{
		DOTweenAnimation tween = tweeners.Find(x => x.id == hideChestTweenId);

		if (tween)
		{
			tween.DORestartById(hideChestTweenId);
			tween.DOPlayById(hideChestTweenId);
		}

		if (button)
		{
			button.onClick = cachedCallback;
		}
		
		if (text)
		{
			text.gameObject.SetActive(value: false);
		}
		
		if (beams)
		{
			beams.gameObject.SetActive(value: false);
		}
	}
}
