using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Walks a character or an animated object about the farm: along the waypoint graph (Waypoint)
/// to the waypoint nearest the target and then straight on, or straight to the target when
/// waypoints are ignored or none are in the scene; turns it to face where it goes and, on
/// arrival, to the requested direction (0..7, 45 degrees apart; -1 keeps the facing).
/// </summary>
public class MovementController : MonoBehaviour
{
    public const float ANGLE_STEP = 45f;

    public float moveSpeed = 2f;

    public event Action OnCantFindPath;
    public event Action OnMovingStart;

    private readonly List<Waypoint> _path = new List<Waypoint>();
    private Vector3 _target;
    private int _pathIndex;
    private float _currentSpeed;
    private int _direction = -1;
    private bool _ignoreWaypoints;
    private CharacterAnimatorController _animController;

    /// <summary>
    /// The waypoints still to pass, the next one first.
    /// </summary>
    public List<Waypoint> Path
    {
        get { return _path.GetRange(_pathIndex, _path.Count - _pathIndex); }
    }

    public bool IsMoving { get; private set; }

    void Awake()
    {
        _currentSpeed = moveSpeed;
        _animController = GetComponent<CharacterAnimatorController>();
    }

    public static float GetAngleFromDirection(int direction)
    {
        return direction * ANGLE_STEP;
    }

    public Waypoint GetNearPoint(Vector3 position)
    {
        return Waypoint.GetNearest(position);
    }

    public void SetIgnoreWaypoints(bool value)
    {
        _ignoreWaypoints = value;
    }

    public void SetCurrentSpeed(float speed)
    {
        _currentSpeed = speed;
    }

    /// <summary>
    /// Faces the direction now when standing, else once the walk ends.
    /// </summary>
    public void SetDirection(int direction)
    {
        _direction = direction;
        if (!IsMoving)
            ApplyDirection();
    }

    public void SetDirectionImmediate(int direction)
    {
        _direction = direction;
        ApplyDirection();
    }

    /// <summary>
    /// A named target is the scene object of that name; when there is none the path cannot be
    /// found.
    /// </summary>
    public void MoveToTarget(string targetName, float speed, int direction, bool ignoreWaypoints)
    {
        GameObject target = string.IsNullOrEmpty(targetName) ? null : GameObject.Find(targetName);
        if (target == null)
        {
            if (ResourceManager.GetGeneralSettings().DebugMode2)
                Debug.LogWarningFormat("[MovementController] no target {0} for {1}", targetName, name);
            if (OnCantFindPath != null) OnCantFindPath();
            return;
        }
        MoveToTarget(target.transform.position, speed, direction, ignoreWaypoints);
    }

    public void MoveToTarget(Vector3 target, float speed, int direction, bool ignoreWaypoints)
    {
        ResetMovement();
        _target = target;
        _direction = direction;
        _currentSpeed = speed > 0 ? speed : moveSpeed;

        if (!ignoreWaypoints && !_ignoreWaypoints && Waypoint.All.Count > 0)
        {
            var path = Waypoint.FindPath(GetNearPoint(transform.position), GetNearPoint(target));
            if (path == null)
            {
                if (OnCantFindPath != null) OnCantFindPath();
                return;
            }
            _path.AddRange(path);
        }

        IsMoving = true;
        if (_animController != null)
            _animController.SetWalk(true);
        // Listeners may stop the walk at once (a building on the way is being customized).
        if (OnMovingStart != null) OnMovingStart();
    }

    public void ResetMovement()
    {
        _path.Clear();
        _pathIndex = 0;
        _currentSpeed = moveSpeed;
    }

    public void Stop()
    {
        if (!IsMoving)
            return;
        IsMoving = false;
        if (_animController != null)
            _animController.SetWalk(false);
    }

    /// <summary>
    /// Stops where it stands and forgets the path and the direction to face.
    /// </summary>
    public void ForceStop()
    {
        _direction = -1;
        ResetMovement();
        Stop();
    }

    void Update()
    {
        if (!IsMoving)
            return;
        Vector3 next = _pathIndex < _path.Count ? _path[_pathIndex].position : _target;
        Vector3 position = transform.position;
        Vector3 offset = next - position;
        float step = _currentSpeed * Time.deltaTime;
        if (offset.sqrMagnitude > 0.0001f)
            transform.rotation = Quaternion.Euler(0f, Mathf.Atan2(offset.x, offset.z) * Mathf.Rad2Deg, 0f);
        if (offset.magnitude > step)
        {
            transform.position = position + offset.normalized * step;
            return;
        }
        transform.position = next;
        if (_pathIndex < _path.Count)
        {
            _pathIndex++;
            return;
        }
        Stop();
        ApplyDirection();
    }

    void ApplyDirection()
    {
        if (_direction >= 0)
            transform.rotation = Quaternion.Euler(0f, GetAngleFromDirection(_direction), 0f);
    }
}
