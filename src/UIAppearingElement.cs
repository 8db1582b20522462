/*
 * Animates a UI element through DOTween sequences. Appear resets the element to the scale and
 * anchored position captured on first init, then slides it in from an optional start point. It
 * then plays an arrival sequence and loops an idle sequence in yoyo. Disappear moves the element
 * back toward the start point. One TweeningSettings per phase drives scale, rotation and fade
 * through StartSequence. Starting a new phase always kills the running sequences first, and
 * killing completes them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Utilities;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

public class UIAppearingElement : MonoBehaviour
{
	/// <summary>
	/// Settings for one animation phase. Clone is a shallow copy, so the curve objects are shared
	/// between the copy and the original.
	/// </summary>
	[Serializable]
	public class TweeningSettings : ICloneable
	{
		public float Delay;

		public float Duration = 1f;

		public AnimationCurve Move = AnimationCurve.EaseInOut(0f, 0f, 1f, 1f);

		/// <summary>
		/// Its first key's value becomes the starting alpha when SetStartFade is on. The default
		/// curve therefore starts fully opaque.
		/// </summary>
		public AnimationCurve Fade = AnimationCurve.EaseInOut(0f, 1f, 1f, 1f);

		/// <summary>
		/// With ScaleFrom off, the value of this curve scales a +1 blendable step on X. Flat at 0
		/// means no change, and a curve that rises and returns to 0 gives a temporary pulse.
		/// </summary>
		public AnimationCurve ScaleX = AnimationCurve.EaseInOut(0f, 0f, 1f, 0f);

		public AnimationCurve ScaleY = AnimationCurve.EaseInOut(0f, 0f, 1f, 0f);

		public AnimationCurve Rotation = AnimationCurve.EaseInOut(0f, 0f, 1f, 0f);

		public bool FadeEnabled = true;

		public float TargetFade = 1f;

		public bool SetStartFade = true;

		public bool ScaleFrom;

		public Vector2 ScaleFromValue;

		public bool RotateFrom;

		public float RotateFromValue;

		public float StartFade;

		public object Clone()
		{
			return MemberwiseClone();
		}
	}

	public RectTransform CustomStartPos;

	public TweeningSettings TwAppearance;

	public TweeningSettings TwArrival;

	public TweeningSettings TwIdle;

	public TweeningSettings TwDisappearance;

	public bool AppearOnEnable;

	public List<Image> CustomTargetImages;

	public CanvasGroup TargetCanvasGroup;

	public Color GizmosColor = Color.white;

	public bool AutoDetectGraphic = true;

	private RectTransform _startPos;

	private List<Graphic> _targetGraphics;

	private RectTransform _rectTransform;

	private bool _initialized;

	public Vector2 InitAnchoredPos { get; private set; }

	public Vector3 InitScale { get; private set; }

	public Sequence AppearSequence { get; private set; }

	public Sequence ArrivalSequence { get; private set; }

	public Sequence IdleSequence { get; private set; }

	public Sequence DisappearSequence { get; private set; }

	/// <summary>
	/// Built on first access. Non-empty CustomTargetImages win; otherwise this object's own Graphic
	/// is used if AutoDetectGraphic is set. If neither applies, the property stays null and the
	/// build is tried again on each read.
	/// </summary>
	public List<Graphic> TargetGraphics
	{
		get
		{
			if (_targetGraphics == null)
			{
				if (CustomTargetImages.Count > 0)
				{
					_targetGraphics = CustomTargetImages.Select((Image image) => (Graphic)image).ToList();
				}
				else if (AutoDetectGraphic)
				{
					_targetGraphics = new List<Graphic> { GetComponent<Graphic>() };
				}
			}
			return _targetGraphics;
		}
	}

	public RectTransform RectTransform
	{
		get
		{
			return _rectTransform ?? (_rectTransform = GetComponent<RectTransform>());
		}
	}

	/// <summary>
	/// CustomStartPos wins. Otherwise a child named "startPos" is looked up and cached once it is
	/// found.
	/// </summary>
	public RectTransform StartPos
	{
		get
		{
			if (CustomStartPos) 
				return CustomStartPos;
			
			if (_startPos == null)
			{
				Transform transform = base.transform.Find("startPos");
				if (transform != null)
					_startPos = transform.GetComponent<RectTransform>();
			}
			return _startPos;
		}
	}

	public void Appear()
	{
		// OnEnable can call Appear before Start, so Init must run here to capture the layout
		// first.
		Init();
		base.transform.localScale = InitScale;
		RectTransform.anchoredPosition = InitAnchoredPos;
		StopSequences();
		base.gameObject.SetActive(true);
		AppearSequence = StartSequence(TwAppearance);
		// The resting position becomes the tween target. The element is then moved away from it to
		// start the slide.
		Vector2 anchoredPosition = RectTransform.anchoredPosition;
		if ((bool)StartPos)
		{
			// A child startPos is an offset from the resting spot, so it is added. A sibling
			// startPos shares the parent's space, so its position is used as it is. In any other
			// case the element stays put and the tween does not move it.
			if (StartPos.transform.parent == base.transform)
			{
				RectTransform.anchoredPosition += StartPos.anchoredPosition;
			}
			else if (StartPos.transform.parent == base.transform.parent)
			{
				RectTransform.anchoredPosition = StartPos.anchoredPosition;
			}
		}
		Tweener s = RectTransform.DOAnchorPos(anchoredPosition, TwAppearance.Duration).SetEase(TwAppearance.Move);
		AppearSequence.Join(s);
		// Without an arrival phase (Duration 0), idle starts directly if it has a duration.
		// Otherwise arrival plays first and starts idle when it completes. Idle loops forever
		// until StopSequences kills it.
		AppearSequence.OnComplete(delegate
		{
			if (TwArrival.Duration == 0f)
			{
				if (TwIdle.Duration > 0f)
				{
					if (IdleSequence != null)
					{
						IdleSequence.Kill(true);
					}
					IdleSequence = StartSequence(TwIdle);
					IdleSequence.SetLoops(-1, LoopType.Yoyo);
				}
			}
			else
			{
				ArrivalSequence = StartSequence(TwArrival);
				ArrivalSequence.OnComplete(delegate
				{
					ArrivalSequence = null;
					if (TwIdle.Duration != 0f)
					{
						if (IdleSequence != null)
						{
							IdleSequence.Kill(true);
						}
						IdleSequence = StartSequence(TwIdle);
						IdleSequence.SetLoops(-1, LoopType.Yoyo);
					}
				});
				AppearSequence = null;
			}
		});
	}

	/// <summary>
	/// This only animates. The GameObject stays active afterwards, and it moves in world space to
	/// StartPos.position.
	/// </summary>
	public void Disappear()
	{
		StopSequences();
		DisappearSequence = StartSequence(TwDisappearance);
		if (StartPos != null)
		{
			Tweener s = transform.DOMove(StartPos.position, TwDisappearance.Duration).SetEase(TwDisappearance.Move);
			DisappearSequence.Join(s);
		}
	}

	/// <summary>
	/// Kill(true) completes each sequence before killing it, so targets snap to their end values
	/// instead of freezing partway through.
	/// </summary>
	private void StopSequences()
	{
		if (DisappearSequence != null)
		{
			DisappearSequence.Kill(true);
		}
		if (AppearSequence != null)
		{
			AppearSequence.Kill(true);
		}
		if (ArrivalSequence != null)
		{
			ArrivalSequence.Kill(true);
		}
		if (IdleSequence != null)
		{
			IdleSequence.Kill(true);
		}
	}

	/// <summary>
	/// In the From branches, scale and rotation tween from the given values to the current ones. In
	/// the other branches, blendable +1 steps are shaped by the curves. Fading sets each graphic's
	/// and the canvas group's alpha to the Fade curve's first key, then tweens to TargetFade. Null
	/// graphics are skipped.
	/// </summary>
	private Sequence StartSequence(TweeningSettings settings)
	{
		Sequence sequence = DOTween.Sequence();
		sequence.SetDelay(settings.Delay);
		sequence.SetAutoKill(true);
		if (settings.ScaleFrom)
		{
			sequence.Append(transform.DOScaleX(settings.ScaleFromValue.x, settings.Duration).SetEase(settings.ScaleX).From<Tweener>());
			sequence.Join(transform.DOScaleY(settings.ScaleFromValue.y, settings.Duration).SetEase(settings.ScaleY).From<Tweener>());
		}
		else
		{
			sequence.Append(transform.DOBlendableScaleBy(Vector3.right, settings.Duration).SetEase(settings.ScaleX));
			sequence.Join(transform.DOBlendableScaleBy(Vector3.up, settings.Duration).SetEase(settings.ScaleY));
		}
		if (settings.RotateFrom)
		{
			sequence.Join(transform.DOLocalRotate(new Vector3(0f, 0f, settings.RotateFromValue), settings.Duration).SetEase(settings.Rotation).From<Tweener>());
		}
		else
		{
			sequence.Join(transform.DOBlendableLocalRotateBy(new Vector3(0f, 0f, 1f), settings.Duration).SetEase(settings.Rotation));
		}
		if (settings.FadeEnabled)
		{
			if (TargetGraphics != null)
			{
				foreach (Graphic targetGraphic in TargetGraphics)
				{
					if (!(targetGraphic == null))
					{
						if (settings.SetStartFade)
						{
							targetGraphic.color = targetGraphic.color.SetAlpha(settings.Fade.keys[0].value);
						}
						sequence.Join(targetGraphic.DOFade(settings.TargetFade, settings.Duration).SetEase(settings.Fade));
					}
				}
			}
			if (TargetCanvasGroup != null)
			{
				if (settings.SetStartFade)
				{
					TargetCanvasGroup.alpha = settings.Fade.keys[0].value;
				}
				sequence.Join(TargetCanvasGroup.DOFade(settings.TargetFade, settings.Duration).SetEase(settings.Fade));
			}
		}
		return sequence;
	}

	private void Start()
	{
		Init();
	}

	private void OnEnable()
	{
		if (AppearOnEnable) 
			Appear();
	}

	private void OnDestroy()
	{
		StopSequences();
	}

	/// <summary>
	/// Draws a ray and a sphere from the start point to the element, but only when it is at rest.
	/// It skips this for start points that the slide in Appear would ignore.
	/// </summary>
	private void OnDrawGizmos()
	{
		if (AppearSequence != null || ArrivalSequence != null)
			return;
		
		Gizmos.color = GizmosColor;
		
		if (StartPos == null)
			return;
		
		if (StartPos.transform.parent != base.transform && StartPos.transform.parent != base.transform.parent)
			return;
		
		Gizmos.DrawRay(StartPos.transform.position, base.transform.position - StartPos.transform.position);
		Gizmos.DrawSphere(StartPos.transform.position, 0.2f);
	}

	/// <summary>
	/// The first call wins, so later Appear calls reset to the layout seen at that point, not to a
	/// position from partway through a tween.
	/// </summary>
	private void Init()
	{
		if (_initialized)
			return;
		
		InitAnchoredPos = RectTransform.anchoredPosition;
		_initialized = true;
		InitScale = base.transform.localScale;
	}
}
