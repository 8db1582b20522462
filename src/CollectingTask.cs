/*
 * Abstract base for a level goal that counts items of one target id toward a required amount.
 * Setting Collected or Need raises OnUpdate. Subclasses decide completion and the collect routine.
 * Dispose drops all subscribers of both events.
 */
using System;
using System.Collections;
using Match3Engine;
using UnityEngine.Events;

public abstract class CollectingTask : IDisposable
{
	public event UnityAction<CollectingTask> OnUpdate;
	public event UnityAction<CollectingTask> OnComplete;

	private int _collected;
	private int _need;
	private bool _disposed;

	public int TargetId { get; private set; }

	public int Collected { get => _collected; set { _collected = value; UpdateEventInvoke(); } }
	public int Need { get => _need; set { _need = value; UpdateEventInvoke(); } }

	public abstract Boolean Complete { get; }

	public abstract Boolean CompleteProcces { get; }

	public abstract Boolean Main { get; }

	public CollectingTask(int target, int need)
		: this(target, 0, need) {}

	public CollectingTask(int target, int collected, int need)
	{
		TargetId = target;
		// These setters raise OnUpdate, but no subscriber can be attached yet while the
		// constructor runs.
		Collected = collected;
		Need = need;
	}

	public IEnumerator CollectAction(Match3Engine.CollectItemData data)
	{
		// The session's processing counter is raised before and lowered after the subclass
		// routine, so the session can tell a collect action is still running.
		MonoSingleton<SessionAssistant>.Instance.processing++;
		yield return DoCollectAction(data);
		MonoSingleton<SessionAssistant>.Instance.processing--;
	}

	protected abstract IEnumerator DoCollectAction(Match3Engine.CollectItemData data);

	~CollectingTask()
	{
		Dispose(false);
	}

	public void Dispose()
	{
		Dispose(true);
		GC.SuppressFinalize(this);
	}

	protected void UpdateEventInvoke() => OnUpdate?.Invoke(this);
	protected void CompleteEventInvoke() => OnComplete?.Invoke(this);

	protected virtual void Dispose(Boolean disposing)
	{
		if (!_disposed)
		{
			// The finalizer passes false and only marks the task as disposed; the subscriber lists
			// are cleared only on an explicit Dispose.
			if(disposing)
			{
				OnUpdate = null;
				OnComplete = null;
			}
			_disposed = true;
		}
	}
}
