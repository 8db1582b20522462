/*
 * Runs DOTween path animations from curve data kept in a ScriptableObject. DOTweenHelper.Play
 * finds a DOTweenAnimationSet by id. The set builds a path from start to end, bent sideways by its
 * move curve, and runs it with DOPath using its duration, path type, ease curve and delay. It then
 * attaches an update callback. On each update that callback samples the scale, rotation and alpha
 * curves at the tween's elapsed fraction and writes them to whichever targets were passed. The
 * curve structs only evaluate a curve and hand the result to a setter.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace CustomTween
{
	[Serializable]
	public struct DOTweenCurveSet
	{
		public AnimationCurve curveX;

		public AnimationCurve curveY;

		public AnimationCurve curveZ;

		public void DOPlay(float time, Action<Vector3> setter)
		{
			// float.Equals, unlike ==, treats NaN as equal to NaN, so this check catches a NaN
			// time and skips the setter.
			if (time.Equals(float.NaN))
				return;
			
			float x = curveX.Evaluate(time);
			float y = curveY.Evaluate(time);
			float z = curveZ.Evaluate(time);
			setter?.Invoke(new Vector3(x,y,z));
		}
	}

	[Serializable]
	public struct DOTweenCurve
	{
		public AnimationCurve curve;

		public void DOPlay(float time, Action<float> setter)
		{
			if(time.Equals(float.NaN))
				return;
			
			float v = curve.Evaluate(time);
			setter?.Invoke(v);
		}
	}

	[Serializable]
	public struct DOTweenMoveCurveSet
	{
		public AnimationCurve curve;

		public void BuildPathByAnimationCurves(Vector3 startPoint, Vector3 endPoint, out Vector3[] points)
		{
			// With fewer than two keys the path is the straight line from startPoint to endPoint.
			if (curve.keys.Length < 2)
			{
				points = new Vector3[] { startPoint, endPoint };
				return;
			}
			
			points = new Vector3[curve.keys.Length];
			// The offset is turned a right angle from the line, given in radians as Mathf.Cos and
			// Mathf.Sin expect.
			float angle = 90f * Mathf.Deg2Rad;
			Vector3 vector = endPoint - startPoint;
			for (int i = 0; i < curve.keys.Length; i++)
			{
				// Key time places the point along the line, and key value scales the sideways
				// offset. Example: start (0,0,0), end (10,0,0), key (0.5, 0.2) gives base (5,0,0)
				// and offset (2,0,0). Rotated, the offset becomes (0,-2), so the point is about
				// (5,-2,0). Cos of 90° is only approximately 0 in float.
				Vector3 vector2 = vector * curve.keys[i].time + startPoint;
				Vector3 vector3 = vector * curve.keys[i].value;
				float x = vector3.x * Mathf.Cos(angle) + vector3.y * Mathf.Sin(angle);
				// Rotates the offset 90° clockwise in the XY plane, (x,y) to (y,-x). The offset's
				// z is dropped, and z comes only from the base point.
				float y = (0f - vector3.x) * Mathf.Sin(angle) + vector3.y * Mathf.Cos(angle);
				points[i] = new Vector3(x, y) + vector2;
			}
		}
	}

	[Serializable]
	public struct DOTweenAnimationSet
	{
		public string id;

		public float duration;

		public float delay;

		public PathType pathType;

		public AnimationCurve easeCurve;

		public DOTweenCurveSet scale;

		public DOTweenCurveSet rotation;

		public DOTweenMoveCurveSet move;

		public DOTweenCurve alpha;

		private void Update(Tween tween, Transform targetTransform, Graphic targetGraphic, CanvasGroup targetCanvasGroup,
			SpriteRenderer targetRenderer)
		{
			// Lambdas inside a struct cannot capture this, so the curve sets are copied into
			// locals for the update callback to use.
			DOTweenCurveSet scaleSet = scale;
			DOTweenCurveSet rotationSet = rotation;
			DOTweenCurve alphaSet = alpha;
			tween.OnUpdate(delegate
			{
				// Gives the tween's completed fraction from 0 to 1. This is the time fed to every
				// curve, so the curves are authored over 0..1.
				float num = tween.ElapsedPercentage();
				if (targetTransform)
				{
					scaleSet.DOPlay(num, delegate(Vector3 x)
					{
						targetTransform.localScale = x;
					});
					rotationSet.DOPlay(num, delegate(Vector3 x)
					{
						targetTransform.localEulerAngles = x;
					});
				}
	
				if (targetGraphic)
				{
					alphaSet.DOPlay(num, delegate(float x)
					{
						// Keeps the current RGB and replaces only alpha. The same alpha curve also
						// drives the CanvasGroup and SpriteRenderer below when they are given.
						targetGraphic.color = new Color(targetGraphic.color.r, targetGraphic.color.g,
							targetGraphic.color.b, x);
					});
				}
	
				if (targetCanvasGroup)
				{
					alphaSet.DOPlay(num, delegate(float x)
					{
						targetCanvasGroup.alpha = x;
					});
				}
				
				if (targetRenderer)
				{
					alphaSet.DOPlay(num, delegate(float x)
					{
						targetRenderer.color = new Color(targetRenderer.color.r, targetRenderer.color.g,
							targetRenderer.color.b, x);
					});
				}
			});
		}
		
		public Tween DOPlay(Transform targetTransform, Vector3 startPoint, Vector3 endPoint, Graphic targetGraphic = null, CanvasGroup targetGroup = null, SpriteRenderer targetRenderer = null)
		{
			Vector3[] points = null;
			move.BuildPathByAnimationCurves(startPoint, endPoint, out points);
			// The ease curve shapes how fast the object moves along the path, and the delay
			// postpones the start.
			Tween tween = targetTransform.DOPath(points, duration, pathType).SetEase(easeCurve).SetDelay(delay);
			Update(tween, targetTransform, targetGraphic, targetGroup, targetRenderer);
			return tween;
		}
		
		/// <summary>
		/// Attaches the curve-driven update to a tween built elsewhere, with no path building.
		/// </summary>
		public Tween DOPlay(Tween tween, Transform targetTransform = null, Graphic targetGraphic = null, CanvasGroup targetGroup = null, SpriteRenderer targetRenderer = null)
		{
			Update(tween, targetTransform, targetGraphic, targetGroup, targetRenderer);
			return tween;
		}
	}

	[CreateAssetMenu(menuName = "Scriptable Objects/DOTweenHelper")]
	public class DOTweenHelper : ScriptableObject
	{
		public List<DOTweenAnimationSet> sets = new List<DOTweenAnimationSet>();

		public Tween Play(Transform targetTransform, Vector3 startPoint, Vector3 endPoint, string id, Graphic targetGraphic = null, CanvasGroup canvasGroupTarget = null, SpriteRenderer targetRenderer = null)
		{
			DOTweenAnimationSet set = sets.Find(x => x.id == id);
			// Find returns a default set when no id matches. That default is detected here, and
			// Play then returns null, so callers must handle a missing id.
			if (set.Equals(default(DOTweenAnimationSet)))
			{
				return null;
			}

			return set.DOPlay(targetTransform, startPoint, endPoint, targetGraphic,
				canvasGroupTarget, targetRenderer);
		}
	}
}
