using UnityEngine;

/// <summary>
/// Interface element that follows an object of the map: each frame it is put at the screen point
/// of the target's position plus the offset.
/// </summary>
public class UIMapAttachedElement : MonoBehaviour
{
    private Transform _target;
    private Vector3 _offset;

    public void SetTarget(Transform target, Vector3 offset)
    {
        _target = target;
        _offset = offset;
        UpdatePosition();
    }

    protected virtual void LateUpdate()
    {
        UpdatePosition();
    }

    private void UpdatePosition()
    {
        var camera = Camera.main;
        if (_target == null || camera == null)
            return;
        transform.position = camera.WorldToScreenPoint(_target.position + _offset);
    }
}
