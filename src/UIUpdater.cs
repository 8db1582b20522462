/*
 * Runs a supplied action on a fixed interval while the component is enabled.
 */
using UnityEngine;

public class UIUpdater : MonoBehaviour
{
    private System.Action _updateAction;

    private float _startDelay;

    private float _delay;

    public void StartUpdater(System.Action updateAction, float delay = 1f)
    {
        _updateAction = updateAction;

        _startDelay = delay;
        _delay = delay;

        enabled = true;
    }

    public void StopUpdater()
    {
        enabled = false;

        _updateAction = null;
    }

    private void Update()
    {
        _delay -= Time.deltaTime;

        // With the default 1-second interval, the action runs about once per second; leftover time
        // past zero is discarded on reset.
        if (_delay < 0f)
        {
            _updateAction?.Invoke();

            _delay = _startDelay;
        }
    }
}
