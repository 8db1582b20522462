/*
 * Base view that holds an origin value; setting Origin calls OnOriginSet so subclasses can
 * refresh, and Reset restores default.
 */
using UnityEngine;

public class UIObject<T> : MonoBehaviour, IPoolableObject
{
	private T _origin;

	public T Origin
	{
		get
		{
			return _origin;
		}
		set
		{
			_origin = value;
			OnOriginSet();
		}
	}

	public void InitPool()
	{
	}

	public virtual void Reset()
	{
		_origin = default(T);
	}

	protected virtual void OnOriginSet()
	{
	}

	protected virtual void OnEnable()
	{
	}
}
