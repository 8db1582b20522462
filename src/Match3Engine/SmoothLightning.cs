/*
 * Draws an animated wavy lightning line between two transforms with a LineRenderer. Each frame it
 * eases the length toward the real distance, rotates itself to face the end point, scrolls a
 * curve-shaped wave along the points and fades in. When either end disappears it fades out and
 * then despawns, going back to the pool through DespawnAction or else being destroyed. OnPoolExit
 * resets the fade and length for reuse.
 */
using System.Collections;
using Types = Match3Engine.SmoothLightning;
using System;
using UnityEngine;

namespace Match3Engine
{
	public class SmoothLightning : MonoBehaviour, IUnityPoolable
	{
		public Transform start;
		public Transform end;
		public int bend = 10;
		public float speed = 10f;
		public float minLength = 2;
		public float fadeSpeed = 1;
		public float moveSpeed = 5;

		public Vector3[] bendPoint;
		public Color startColor, endColor;

		public AnimationCurve lineCurve;
		public AnimationCurve factorCurve;

		public string sortingLayer;
		public int sortingOrder;

		LineRenderer line;
		public bool setColors;

		float distance;
		bool destroing = false;

		Vector3 a, b;
		float angleZ;
		Vector3 direction;
		float shift;

		public Action DespawnAction { get; set; }

		// Use this for initialization
		void Awake ()
		{
			line = GetComponent<LineRenderer> ();
			// The point array is sized once from bend; changing bend after Awake does not resize
			// it.
			bendPoint = new Vector3[bend];
			line.SetVertexCount (bend);
			line.SetPositions (bendPoint);
			startColor.a = 0;
			endColor.a = 0;

			line.SetColors (startColor, endColor);

			line.sortingLayerName = sortingLayer;
			line.sortingOrder = sortingOrder;

			distance = 1;
		}

		// Update is called once per frame
		void Update ()
		{
			// This check repeats every frame while an end is missing, but FadeOut returns at once
			// after its first run because destroing is set.
			if (end == null || !end.gameObject.activeSelf || start == null || !start.gameObject.activeSelf) {
				StartCoroutine ("FadeOut");
			}

			// While fading out, the endpoints stay frozen at their last positions, so the line
			// does not follow transforms that may be gone.
			if (!destroing) {
				a = start.position;
				b = end.position;
			}

			direction = b - a;

			// Eases toward the real length; with moveSpeed 5 and a 0.02 s frame, each frame closes
			// 10% of the gap.
			distance = Mathf.Lerp (distance, direction.magnitude, Time.deltaTime * moveSpeed);

			// Points are laid out along local Y, so 90 degrees are subtracted to turn local Y
			// toward the end point.
			angleZ = Mathf.Atan2 (direction.y, direction.x) * Mathf.Rad2Deg - 90;

			var rotation = transform.localEulerAngles;
			rotation.z = angleZ;
			transform.position = new Vector3 (a.x, a.y, 100);
			transform.localEulerAngles = rotation;

			// shift stays in [0,1) and scrolls the wave phase along the line at speed cycles per
			// second.
			shift = shift + Time.deltaTime * speed;
			if (shift > 1) {
				shift %= 1;
			}

			// Flattens the wave for short lines: a distance of 1 with a minLength of 2 halves the
			// amplitude.
			var prependFactor = Mathf.Clamp01(distance/minLength);

			for (int i = 0; i < bend; i++) {

				// Point i sits at i/bend of the distance, so with bend 10 the last point reaches
				// 0.9 of the distance, not the full length.
				var factor = (float)i / (float)bend;

				var posX = shift + factor;

				posX %= 1;

				// The sideways offset samples lineCurve at the wrapped scrolling phase, scaled by
				// factorCurve at the point's position along the line.
				bendPoint [i] = new Vector3 (lineCurve.Evaluate (posX) * prependFactor * factorCurve.Evaluate (factor), factor * distance);
			}

			if (startColor.a < 1 && !destroing) {
				// Both colors share one alpha, which rises each frame until it reaches 1.
				startColor.a = endColor.a += Time.deltaTime * fadeSpeed;
				line.SetColors (startColor, endColor);
			}

			line.SetPositions (bendPoint);
		}

		IEnumerator FadeOut ()
		{
			if (destroing) {
				yield break;
			}
			destroing = true;

			// Fades until the alpha drops to 0.01 or below, then despawns.
			while (startColor.a > 0.01f) {
				startColor.a = endColor.a -= Time.deltaTime * fadeSpeed;
				line.SetColors (startColor, endColor);

				yield return null;
			}

			Despawn ();
		}

		public void Fade()
		{
			StartCoroutine (this.FadeOut ());
		}

		public Types Spawn(Transform parent, Transform start, Transform end)
		{
			transform.SetParent (parent, false);

			transform.position = start.position;

			this.start = start;
			this.end = end;
			return this;
		}

		public void Despawn()
		{
			if (DespawnAction != null) {
				this.DespawnAction ();
			} else {
				Destroy (gameObject);
			}
		}

		public void OnPoolEnter ()
		{
			// Stops a running FadeOut so a pooled instance cannot despawn a second time.
			StopAllCoroutines ();
		}

		public void OnPoolExit ()
		{
			// Clears the fade-out flag and alphas so a reused instance fades in again from a short
			// length.
			destroing = false;
			startColor.a = 0;
			endColor.a = 0;

			line.SetColors (startColor, endColor);

			distance = 1;
		}

		GameObject IUnityPoolable.gameObject
		{
			get
			{
				return base.gameObject;
			}
		}
	}
}
