/*
 * Replays Curve at random intervals drawn from DelayRange, feeding its value over Duration seconds
 * to ApplyEffect, which subclasses override to drive an effect.
 */
using UnityEngine;

public class RandomDelayParticleEffect : MonoBehaviour
{
    public AnimationCurve Curve;
    public Vector2 DelayRange;
    public float Duration;
    
    private float _nextTime;
    private float _startTime;
    private bool _enabled;


    private void Awake()
    {
        _nextTime = Time.time + Random.Range(DelayRange.x, DelayRange.y);
    }

    private void Update()
    {
        if (Time.time > _nextTime)
        {
            _startTime = Time.time;
            // The next trigger is timed from this start, so a delay shorter than Duration restarts
            // the curve before it ends.
            _nextTime = _startTime + Random.Range(DelayRange.x, DelayRange.y);
            _enabled = true;
        }

        if (_enabled)
        {
            float value = (Time.time - _startTime) / Duration;
            ApplyEffect(Curve.Evaluate(value));
            
            if (value >= 1f)
            {
                _enabled = false;
            }
        }
    }

    public virtual void ApplyEffect(float power)
    {
        
    }
}
