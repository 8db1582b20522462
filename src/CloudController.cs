/*
 * Orbits the object around a serialized pivot at a random per-instance speed, then resets its
 * local rotation after each frame so only its position changes.
 */
using UnityEngine;

public class CloudController : MonoBehaviour
{
	[SerializeField]
	private Transform _rotateAround;
	
	[SerializeField]
	private float _minSpeed;

	[SerializeField]
	private float _maxSpeed;

	private float _speed;

	private void Start()
	{
		_speed = Random.Range(_minSpeed, _maxSpeed);
	}

	private void Update()
	{
		transform.RotateAround(_rotateAround.position, transform.forward, _speed);
	}

	private void LateUpdate()
	{
		transform.localEulerAngles = Vector3.zero;
	}
}
