/*
 * Moves an object along a Bezier path while scaling it, using DOTween. The public overloads sample
 * a quadratic path (one control point) or a cubic path (two control points) from the current
 * position into m_Path, set the duration, and then call the base override. That override tweens
 * along m_Path with CatmullRom and runs the scale tween in parallel. It returns the total duration
 * and keeps the sequence so it can be killed on destroy.
 */
using DG.Tweening;
using Match3Engine;
using UnityEngine;

public class SimpleBezierMatch3FlyAnimation : Match3Engine.FlyAnimation
{
	[SerializeField] private float m_flyDuration;
	[SerializeField] private AnimationCurve m_flyCurve;

	[SerializeField] private Vector3[] m_Path = new Vector3[100];
	private Sequence cashedSequence;

	public virtual float FlyTo(Vector3 targetPosition, Vector3 p1, Vector3 scale, float duration, float timeScale = 1.0f)
	{
		m_flyDuration = duration;
		SimpleBezierPath.GetPath(this.transform.position, p1, targetPosition, ref m_Path);
		// m_flyDuration must be set before this call, because the override reads it.
		return FlyTo(targetPosition, scale, timeScale);
	}

	public virtual float FlyTo(Vector3 targetPosition, Vector3 p1, Vector3 p2, Vector3 scale, float duration,
			float timeScale = 1.0f)
	{
		m_flyDuration = duration;
		SimpleBezierPath.GetPath(this.transform.position, p1, p2, targetPosition, ref m_Path);
		return FlyTo(targetPosition, scale, timeScale);
	}

	/// <summary>
	/// Called directly, this replays whatever path and duration were stored last.
	/// </summary>
	public override float FlyTo(Vector3 targetPosition, Vector3 scale, float timeScale = 1.0f)
	{
		var tweenerCore = transform.DOPath(m_Path, m_flyDuration, PathType.CatmullRom, PathMode.Full3D, 10)
				.SetEase(m_flyCurve);
		// The scale tween shares the path's duration and is joined to it below, so both run
		// together.
		var tweener = transform.DOScale(scale, m_flyDuration);

		var sequence = DOTween.Sequence();
		sequence.Join(tweenerCore);
		sequence.Join(tweener);

		cashedSequence = sequence;

		return sequence.Duration(true);
	}

	private void OnDestroy()
	{
		if (cashedSequence != null)
		{
			cashedSequence.Kill();
			// Killing the sequence here stops it from tweening a destroyed transform.
			cashedSequence = null;
		}
	}
}
