/*
 * Drives an orthographic camera that pans and zooms over a 2D rectangle of the world. Most pan and
 * zoom requests only set _targetPosition and _targetOrthograpicSize, and LateUpdate eases the
 * transform and orthographicSize toward them each frame; SetCamera, ZoomCameraImmediately and
 * pinch zoom write position or size directly. Pan limits are cameraVisibleRect shrunk by half the
 * current view, so they are recomputed whenever the size eases, and the target is clamped to them
 * on each FixedUpdate and each move. Awake and FindInstance both call Init, which sets the static
 * Instance.
 */
using System;
using Assets.Scripts.Core;
using UnityEngine;

public class CameraController : MonoBehaviour
{
	public static CameraController Instance { get; private set; }

	/// <summary>
	/// Returns the cached instance or searches the scene and initialises what it finds; when
	/// nothing is found it logs and returns null, and the search repeats on the next call.
	/// </summary>
	public static CameraController FindInstance()
	{
		if (Instance == null)
		{
			Instance = UnityEngine.Object.FindObjectOfType<CameraController>();
			if (Instance != null)
			{
				Instance.Init();
			}
			else
			{
				Debug.LogError("[CameraController.FindInstance] Cant find CameraController in scene!");
			}
		}
		return Instance;
	}

	/// <summary>
	/// Raised from LateUpdate on every frame the camera sits within epsilon of its target, not once
	/// per arrival, so handlers must tolerate repeats.
	/// </summary>
	public event Action onMovingToTargetFinish;

	public Camera MainCamera { get; private set; }

	public BaseInputController inputController;

	/// <summary>
	/// While set, FixedUpdate skips clamping and LateUpdate ignores input and ends drags and
	/// pinches, but easing toward the current targets and following still run.
	/// </summary>
	public bool IsFreezed { get; set; }

	public bool IsMovingToTarget { get; private set; }
	public bool IsZooming { get; private set; }

	public float movingSpeed;
	public float defaultLerpValue;
	public float zoomSpeed;

	/// <summary>
	/// Orthographic units per pixel of pinch change: fingers moving 100 pixels closer add 100 *
	/// 0.02 = 2 to the target size.
	/// </summary>
	public float zoomByTouchSpeed = 0.02f;

	/// <summary>
	/// Multiplied by deltaTime as the Lerp factor; Mathf.Lerp clamps t to 1, so at 1000 the pinch
	/// size lands at once at any usual frame rate.
	/// </summary>
	public float zoomByTouchLerpValue = 1000f;

	public float zoomLerpValue = 3f;
	public float additionalDragMult = 1f;
	public float additionalDragPower = 1.5f;
	public float additionalDragAcceleration = 1f;

	public float initialOrthographicSize;

	/// <summary>
	/// defaultOrthographicSize is the size at zoom factor 1 for ZoomCamera; the min and max bound
	/// non-touch zoom.
	/// </summary>
	public float minOrthographicSize, maxOrthographicSize, defaultOrthographicSize;

	public float minOrthographicSizeTouch;
	public float maxOrthographicSizeTouch;

	/// <summary>
	/// World area the view may show; the pan limits come from it, and saves can overwrite its width
	/// and height.
	/// </summary>
	public Rect cameraVisibleRect;

	/// <summary>
	/// Extra distance past the limits allowed only while dragging; once the drag ends the next
	/// clamp drops it and the camera eases back.
	/// </summary>
	public float maxToleranceForCameraMovement;

	/// <summary>
	/// Differences at or below this count as arrived, for both position and orthographic size.
	/// </summary>
	public float epsilon;
	/// <summary>
	/// Scales both max sizes when the SD variant is active: a max of 10 becomes 8.
	/// </summary>
	public float reduceMaxOrthographicSizeOnSD = 0.8f;

	private bool _drag;

	private float _lerpValue;
	private Vector2 _targetPosition;
	private Vector2 _initialTouchPosition;
	private Vector2 _initialCameraPosition;
	/// <summary>
	/// -1 means no touch last frame; a different id marks a new finger so the drag re-anchors.
	/// </summary>
	private int _lastFingerId = -1;

	private bool _zoomingByTouch;

	private float _targetOrthograpicSize;
	private float _initialOrthograpicSize;
	private float _initialTouchDistance;
	/// <summary>
	/// Screen width over height, taken once in Init and used to get the view's half-width from the
	/// orthographic size.
	/// </summary>
	private float _ascpectRatio;

	private Rect _currentCameraRectLimits;

	public Vector3 _targetForward;

	/// <summary>
	/// Plane through the camera's position at Init, facing world forward; world points are
	/// projected onto it to get camera positions.
	/// </summary>
	private Plane _cameraPlane;

	public bool _followTransform;

	public Transform _targetTransform;
	private bool isSD;

	/// <summary>
	/// Ramp from 0 to 1 that grows during a drag and scales the extra drag term.
	/// </summary>
	private float _currentAdditionalDrag;
	/// <summary>
	/// Throttles the zero-size limits log to once per 5 seconds.
	/// </summary>
	private float lastZeroLimitsLogTime;

	#region Main

	private void Awake()
	{
		Init();
	}

	/// <summary>
	/// Restores the saved target and, when set, the saved visible size without moving the
	/// transform, so LateUpdate eases the camera there; any exception while reading saves is caught
	/// and logged.
	/// </summary>
	private void Start()
	{
		try
		{
			UserData userData = StorageController.Instance.SavesData.userData;
			_targetPosition = userData.cameraPosition;
			// A new game has saved no view yet (0 by 0), and the scene's rect stays, as in SetCamera.
			if (userData.cameraHeight != 0 && userData.cameraWidth != 0)
			{
				cameraVisibleRect.width = userData.cameraWidth;
				cameraVisibleRect.height = userData.cameraHeight;
			}
			RecalculateCameraRectLimits();
			if (ResourceManager.GetGeneralSettings().DebugMode2)
				Debug.Log("Successful update camera params from saves! size: " + cameraVisibleRect.size + " limit: " + _currentCameraRectLimits.size);
		}
		catch
		{
			Debug.LogError("Error update camera params from saves!");
		}
	}

	#endregion Main

	#region Main API

	public void MoveCameraToPosition(Vector2 worldPosition)
	{
		MoveCameraToPosition(worldPosition, defaultLerpValue);
	}

	/// <summary>
	/// Clamping here pulls a target outside the limits to the nearest edge before any movement.
	/// </summary>
	public void MoveCameraToPosition(Vector2 worldPosition, float lerpValue)
	{
		_targetPosition = worldPosition;
		_lerpValue = lerpValue;
		ClampTargetPosition();
	}

	/// <summary>
	/// Projects a world point back along the camera's forward onto the camera plane so the camera
	/// ends up looking at it; following stops first so the point is not overwritten next frame.
	/// </summary>
	public void MoveCameraByTargetPosition(Vector3 targetPosition, float lerpValue)
	{
		Vector2 cameraPosition;
		if (GetPointOnCameraPlane(targetPosition, out cameraPosition))
		{
			ResetTargetTransform();
			MoveCameraToPosition(cameraPosition, lerpValue);
		}
		else
		{
			if (ResourceManager.GetGeneralSettings().DebugMode2)
				Debug.LogErrorFormat("Wrong targetPosition x:{0}, y:{1}, z:{2}", targetPosition.x, targetPosition.y, targetPosition.z);
		}
	}

	/// <summary>
	/// Даже, если цель за пределами лимитов камеры, она подойдёт к цели и остановится
	/// </summary>
	public void SetTargetTransform(Transform targetTransform, float lerpValue)
	{
		_lerpValue = lerpValue;
		_followTransform = true;
		_targetTransform = targetTransform;
	}

	/// <summary>
	/// The factor divides defaultOrthographicSize: with default 10, value 2 targets 5 and 0.5
	/// targets 20, each then clamped; 0 gives infinity, which clamps to the max. The pinch flag is
	/// cleared since LateUpdate only eases when it is off.
	/// </summary>
	public void ZoomCamera(float value)
	{
		_zoomingByTouch = false;
		_targetOrthograpicSize = ClampCameraOrtographicZoom(this.defaultOrthographicSize / value);
	}

	/// <summary>
	/// Same target as ZoomCamera, but applied now and with limits recomputed in the same call, so
	/// the next clamp uses the new size.
	/// </summary>
	public void ZoomCameraImmediately(float value)
	{
		_zoomingByTouch = false;
		_targetOrthograpicSize = ClampCameraOrtographicZoom(defaultOrthographicSize / value);
		MainCamera.orthographicSize = _targetOrthograpicSize;
		RecalculateCameraRectLimits();
	}

	public void ResetTargetTransform()
	{
		_followTransform = false;
		_targetTransform = null;
	}

	public void ResetSpeed()
	{
		_lerpValue = defaultLerpValue;
	}

	public float GetDistanceToTargetPosition()
	{
		return Vector2.Distance(this.transform.position, _targetPosition);
	}

	public void ResetCamera(bool detachCamera)
	{
		if (detachCamera)
		{
			ResetTargetTransform();
		}
		IsFreezed = false;
		ResetSpeed();
	}

	#endregion Main API

	#region MonoSingleton

	/// <summary>
	/// The Instance check makes repeat calls on one controller a no-op. Init zeroes local z, takes
	/// the current position as first target, applies the clamped initial size at once and records
	/// the forward direction and plane used to project targets.
	/// </summary>
	public void Init()
	{
		if (Instance == this)
		{
			return;
		}
		Instance = this;

		MainCamera = GetComponent<Camera>();
		_ascpectRatio = (float)Screen.width / Screen.height;

		Vector3 localPosition = this.transform.localPosition;
		localPosition.z = 0;
		this.transform.localPosition = localPosition;

		_targetPosition = this.transform.position;
		_targetOrthograpicSize = ClampCameraOrtographicZoom(initialOrthographicSize);
		MainCamera.orthographicSize = _targetOrthograpicSize;
		_lerpValue = defaultLerpValue;
		_targetForward = this.transform.rotation * Vector3.forward;
		_cameraPlane = new Plane(Vector3.forward, this.transform.position);
		// isSD is set after the initial clamp above, so that clamp uses the full max size.
		if (AssetBundlesLoader.HasInstance)
			isSD = AssetBundleVariants.Variant == AssetBundleVariants.AssetBundlesVariant.GraphicsSD;
	}

	/// <summary>
	/// Snaps the transform to the saved position and copies the saved width and height even when
	/// they are 0; since &amp;&amp; binds tighter than ||, the test means position non-zero, or
	/// both sizes non-zero.
	/// </summary>
	public void SetCamera()
	{
		if (StorageController.HasInstance)
		{
			UserData userData = StorageController.Instance.SavesData.userData;
			if (userData.cameraPosition != Vector3.zero || userData.cameraHeight != 0 && userData.cameraWidth != 0)
			{
				this.transform.position = new Vector3(userData.cameraPosition.x, userData.cameraPosition.y, this.transform.position.z);
				cameraVisibleRect.width = userData.cameraWidth;
				cameraVisibleRect.height = userData.cameraHeight;
				if (cameraVisibleRect.width == 0 || cameraVisibleRect.height == 0)
				{
					if (ResourceManager.GetGeneralSettings().DebugMode2)
					{
						Debug.LogError("[CameraController.SetCamera] CameraController.cameraVisibleRect width or height is zero!");
					}
				}
				RecalculateCameraRectLimits();
			}
			else
			{
				if (ResourceManager.GetGeneralSettings().DebugMode2)
				{
					Debug.LogError("[CameraController.SetCamera] Saved camera position is zero vector or cameraHeight(Width) is zero!");
				}
			}
		}
	}

	/// <summary>
	/// Clamping on each physics tick also pulls a followed transform's position back inside the
	/// limits.
	/// </summary>
	private void FixedUpdate()
	{
		if (IsFreezed)
		{
			return;
		}
		ClampTargetPosition();
	}

	private void LateUpdate()
	{
		if (!IsFreezed)
		{
			// Touch drives the camera on Android and iPhone players; every other platform, the
			// editor included, uses the mouse and inputController.
			if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
			{
				if (Input.touchCount > 0)
				{
					// With two fingers both handlers run: the drag on finger 0 and the pinch.
					if (Input.touchCount >= 1)
					{
						ProcessSingleTouch(Input.GetTouch(0));
					}
					if (Input.touchCount >= 2)
					{
						ProcessDoubleTouch(Input.GetTouch(0), Input.GetTouch(1));
					}
				}
				else
				{
					_zoomingByTouch = false;
					_drag = false;
				}
				// Stored after processing so next frame's single-touch check can tell whether
				// finger 0 changed.
				_lastFingerId = Input.touchCount < 1 ? -1 : Input.GetTouch(0).fingerId;
			}
			else
			{
				if (Input.GetMouseButton(0))
				{
					DragCamera(Input.mousePosition);
				}
				else
				{
					_drag = false;
				}
				// Key or wheel zoom applies only when the pointer is not over UI; it is a raw step
				// of zoomSpeed, clamped later in the easing step.
				bool isInteractButtonRequest = !CheckUIRaycast(Input.mousePosition);
				if (inputController.ZoomOut)
				{
					if (isInteractButtonRequest) _targetOrthograpicSize += zoomSpeed;
				}
				if (inputController.ZoomIn)
				{
					if (isInteractButtonRequest) _targetOrthograpicSize -= zoomSpeed;
				}
				// Arrow keys pan the camera by movingSpeed units a second.
				Vector2 move = new Vector2((inputController.MovingRight ? 1 : 0) - (inputController.MovingLeft ? 1 : 0),
					(inputController.MovingUp ? 1 : 0) - (inputController.MovingDown ? 1 : 0));
				if (move != Vector2.zero)
				{
					MoveCameraToPosition(_targetPosition + move * movingSpeed * Time.deltaTime, _lerpValue);
				}
			}
		}
		else
		{
			_zoomingByTouch = false;
			_drag = false;
		}

		// Easing is skipped during a pinch because ChangeOrthographicSizeByMultiTouch writes the
		// size itself.
		if (!_zoomingByTouch)
		{
			float orthograpicDistance = Mathf.Abs(_targetOrthograpicSize - MainCamera.orthographicSize);
			IsZooming = orthograpicDistance > epsilon;
			if (IsZooming)
			{
				_targetOrthograpicSize = ClampCameraOrtographicZoom(_targetOrthograpicSize);
				// With t = zoomLerpValue * deltaTime, at 3 and 60 fps each frame closes about 5%
				// of the remaining gap.
				MainCamera.orthographicSize = Mathf.Lerp(MainCamera.orthographicSize, _targetOrthograpicSize, zoomLerpValue * Time.deltaTime);
				RecalculateCameraRectLimits();
			}
		}
		// A followed transform overrides every other target each frame; the zero-position log is
		// diagnostic only.
		if (_followTransform && _targetTransform != null)
		{
			if (_targetTransform.position == Vector3.zero)
			{
				if (ResourceManager.GetGeneralSettings().DebugMode2)
				{
					Debug.LogError("[CameraController.LateUpdate] _targetTransform.position is zero vector");
				}
			}
			Vector2 cameraFollowPosition;
			if (GetPointOnCameraPlane(_targetTransform.position, out cameraFollowPosition))
			{
				_targetPosition = cameraFollowPosition;
			}
		}
		float distanceTarget = GetDistanceToTargetPosition();
		IsMovingToTarget = distanceTarget > epsilon;
		if (IsMovingToTarget)
		{
			// Same per-frame easing for position with t = _lerpValue * deltaTime; z is kept.
			Vector2 position = Vector2.Lerp(this.transform.position, _targetPosition, _lerpValue * Time.deltaTime);
			this.transform.position = new Vector3(position.x, position.y, this.transform.position.z);
		}
		else
		{
			if (this.onMovingToTargetFinish != null)
				this.onMovingToTargetFinish();
		}
	}

	/// <summary>
	/// Example: min 3, max 10 and SD at 0.8 turn a requested 12 into 8.
	/// </summary>
	float ClampCameraOrtographicZoom(float value)
	{
		float newMaxOrthographicSize = !isSD ? maxOrthographicSize : (maxOrthographicSize * reduceMaxOrthographicSizeOnSD);
		return Mathf.Clamp(value, minOrthographicSize, newMaxOrthographicSize);
	}

	/// <summary>
	/// Uses the separate touch limits, also reduced on SD.
	/// </summary>
	void ChangeOrthographicSizeByMultiTouch(float orthographicSize)
	{
		float newMaxOrthographicSizeTouch = !isSD ? maxOrthographicSizeTouch : (maxOrthographicSizeTouch * reduceMaxOrthographicSizeOnSD);
		_targetOrthograpicSize = orthographicSize;
		_targetOrthograpicSize = Mathf.Clamp(_targetOrthograpicSize, minOrthographicSizeTouch, newMaxOrthographicSizeTouch);
		MainCamera.orthographicSize = Mathf.Lerp(MainCamera.orthographicSize, _targetOrthograpicSize, zoomByTouchLerpValue * Time.deltaTime);
	}

	#endregion MonoSingleton

	#region TouchProcessing

	/// <summary>
	/// A new finger or a fresh Began resets the drag, so the next call re-anchors instead of
	/// jumping by the gap between fingers.
	/// </summary>
	void ProcessSingleTouch(Touch touch0)
	{
		if (_lastFingerId != touch0.fingerId || IsTouchBegan(touch0))
		{
			_drag = false;
		}
		if (IsTouching(touch0))
		{
			DragCamera(touch0.position);
		}
	}

	/// <summary>
	/// The first call anchors the point and camera position unless the point is over UI; then the
	/// drag stays off and each later call retries. After that the target keeps the anchored world
	/// point under the pointer, plus an extra move along the drag offset d of size |d| to the power
	/// additionalDragPower, scaled by the ramp: d of 4 units, power 1.5, mult 1 and ramp 1 add 32
	/// units, 36 in all.
	/// </summary>
	private void DragCamera(Vector2 point)
	{
		if (!_drag)
		{
			if (!CheckUIRaycast(point))
			{
				_initialTouchPosition = point;
				_initialCameraPosition = MainCamera.transform.position;
				_drag = true;
			}
			_currentAdditionalDrag = 0;
		}
		else
		{
			// For an orthographic camera the difference of two converted screen points does not
			// depend on where the camera is, so moving it does not feed back into the offset.
			Vector2 dragWorldPosition = MainCamera.ScreenToWorldPoint(point) - MainCamera.ScreenToWorldPoint(_initialTouchPosition);
			Vector3 position = _initialCameraPosition;
			position.x -= dragWorldPosition.x;
			position.y -= dragWorldPosition.y;

			if (!_zoomingByTouch)
			{
				_currentAdditionalDrag += Time.deltaTime * additionalDragAcceleration;
				if (_currentAdditionalDrag > 1)
				{
					_currentAdditionalDrag = 1;
				}
			}

			Vector3 additionalDrag = _currentAdditionalDrag * additionalDragMult * dragWorldPosition * Mathf.Pow(dragWorldPosition.magnitude, additionalDragPower);
			// The extra term is dropped during a pinch so zooming does not fling the view.
			if (_zoomingByTouch)
			{
				additionalDrag = Vector3.zero;
			}
			MoveCameraToPosition(position - (Vector3)additionalDrag);
		}
	}

	/// <summary>
	/// A pinch starts when at least one finger is off UI. From then on, each frame the target
	/// changes by that frame's change in finger distance, with deltaPosition giving last frame's
	/// positions.
	/// </summary>
	private void ProcessDoubleTouch(Touch touch0, Touch touch1)
	{
		if (!_zoomingByTouch)
		{
			if (!CheckUIRaycast(touch0.position) || !CheckUIRaycast(touch1.position))
			{
				Vector2 touch0ZeroDeltaPosition = touch0.position;
				Vector2 touch1ZeroDeltaPosition = touch1.position;
				_initialOrthograpicSize = MainCamera.orthographicSize;
				_initialTouchDistance = Vector2.Distance(touch0ZeroDeltaPosition, touch1ZeroDeltaPosition);

				_zoomingByTouch = true;
			}
		}
		else
		{
			var oldTouch0 = touch0.position - touch0.deltaPosition;
			var oldTouch1 = touch1.position - touch1.deltaPosition;
			var oldTouchDistance = (oldTouch0 - oldTouch1).magnitude;
			var currentTouchDistance = (touch0.position - touch1.position).magnitude;
			var distance = oldTouchDistance - currentTouchDistance;
			var orthoSizeChange = _targetOrthograpicSize + distance * zoomByTouchSpeed;
			ChangeOrthographicSizeByMultiTouch(orthoSizeChange);
		}
	}

	#endregion TouchProcessing

	#region Private API

	/// <summary>
	/// В данном случае не учитывается расширение камеры, в самом конце
	/// </summary>
	private void ClampTargetPosition()
	{
		// During a drag the limits widen by maxToleranceForCameraMovement on each side; otherwise
		// the target is held strictly inside them.
		if (_drag)
		{
			if (_currentCameraRectLimits.size == Vector2.zero && Time.time - lastZeroLimitsLogTime > 5)
			{
				lastZeroLimitsLogTime = Time.time;
				if (ResourceManager.GetGeneralSettings().DebugMode2)
				{
					Debug.LogError("_currentCameraRectLimits size zero");
				}
			}
			_targetPosition.x = Mathf.Clamp(_targetPosition.x, _currentCameraRectLimits.xMin - maxToleranceForCameraMovement, _currentCameraRectLimits.xMax + maxToleranceForCameraMovement);
			_targetPosition.y = Mathf.Clamp(_targetPosition.y, _currentCameraRectLimits.yMin - maxToleranceForCameraMovement, _currentCameraRectLimits.yMax + maxToleranceForCameraMovement);
		}
		else
		{
			_targetPosition.x = Mathf.Clamp(_targetPosition.x, _currentCameraRectLimits.xMin, _currentCameraRectLimits.xMax);
			_targetPosition.y = Mathf.Clamp(_targetPosition.y, _currentCameraRectLimits.yMin, _currentCameraRectLimits.yMax);
		}
	}

	/// <summary>
	/// Shrinks cameraVisibleRect by the view's half-extents so the whole view stays inside it: rect
	/// at (0,0) sized 40 by 20, size 5 and aspect 2 give half-extents 10 by 5 and limits at (10,5)
	/// sized 20 by 10.
	/// </summary>
	private void RecalculateCameraRectLimits()
	{
		if (MainCamera != null)
		{
			Vector2 delta = new Vector2(MainCamera.orthographicSize * _ascpectRatio, MainCamera.orthographicSize);
			_currentCameraRectLimits = new Rect(cameraVisibleRect.position + delta, cameraVisibleRect.size - delta * 2);
		}
		else
		{
			if (ResourceManager.GetGeneralSettings().DebugMode2)
			{
				Debug.LogError("[CameraController.RecalculateCameraRectLimits] MainCamera is Null!");
			}
		}
	}

	/// <summary>
	/// Ratio of start to current finger distance, 1 when either is 0 so no division by zero occurs.
	/// </summary>
	private float GetScaleFactor(float currentDistance)
	{
		if (_initialTouchDistance == 0 || currentDistance == 0)
		{
			return 1f;
		}

		return _initialTouchDistance / currentDistance;
	}

	private bool IsTouchBegan(Touch touch)
	{
		return touch.phase == TouchPhase.Began;
	}

	private bool IsTouching(Touch touch)
	{
		return touch.phase == TouchPhase.Began || touch.phase == TouchPhase.Stationary || touch.phase == TouchPhase.Moved;
	}

	#endregion Private API

	#region Helpers

	/// <summary>
	/// Returns the target, not the transform position, so during easing it is where the camera is
	/// heading.
	/// </summary>
	public Vector2 GetPosition()
	{
		if (this._targetPosition == Vector2.zero && ResourceManager.GetGeneralSettings().DebugMode2)
		{
			Debug.LogError("[CameraController.GetPosition] _targetPosition is zero vector!");
		}
		return _targetPosition;
	}

	/// <summary>
	/// Casts from the point against the camera's forward onto the camera plane; it fails when the
	/// ray is parallel to or points away from the plane, and on a hit its x and y become the camera
	/// position.
	/// </summary>
	private bool GetPointOnCameraPlane(Vector3 targetPosition, out Vector2 cameraPosition)
	{
		float enter;
		Ray ray = new Ray(targetPosition, -_targetForward);
		if (_cameraPlane.Raycast(ray, out enter))
		{
			Vector3 moveToCameraPoint = ray.GetPoint(enter);
			cameraPosition = moveToCameraPoint;
			return true;
		}
		cameraPosition = Vector2.zero;
		return false;
	}

	private bool CheckUIRaycast(Vector2 screenPoint)
	{
		return UIMainController.Instance.CheckUIRaycast(screenPoint);
	}

	#endregion Helpers

	#region Debug

	/// <summary>
	/// Red shows the visible rect, green the current pan limits.
	/// </summary>
	private void OnDrawGizmosSelected()
	{
		Gizmos.color = new Color(1, 0, 0, 0.25f);
		Gizmos.DrawCube(this.cameraVisibleRect.center, this.cameraVisibleRect.size);

		Gizmos.color = new Color(0, 1, 0, 0.25f);
		Gizmos.DrawCube(this._currentCameraRectLimits.center, this._currentCameraRectLimits.size);
	}

	#endregion Debug
}
