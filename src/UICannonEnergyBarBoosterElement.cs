/*
 * Runs a cannon energy bar whose 0..1 fill maps to discrete states that drive Spine animations and
 * sounds. Setting Value recomputes the state. Reaching the last state starts a shot coroutine,
 * which raises SessionAssistant.CannonBomb as a blocker, waits until blasting is allowed, flies a
 * particle shot to a chosen or random slot, and replaces that slot with a cannon bomb.
 * _isGoingToShoot keeps one shot running at a time and suppresses the fill and ravage animations
 * during it.
 */
using System.Collections;
using UnityEngine;
using DG.Tweening;
using EventBus;
using Match3Engine;
using Spine.Unity;
using Assets.Scripts.Utilities;

public class UICannonEnergyBarBoosterElement : UIEnergyBarBoosterElement 
{
    public Transform collectPoint;

    public SkeletonAnimation skAnimation;
    public ParticleSystem filledPs;
    public ParticleSystem shotPs;
    public ParticleSystem shotFlightPs;
    public ParticleSystem shotExplosionPs;

    public int statesCount;

    public Slot CustomSlotForNextShot { get; set; }

    private int _currState = -1;
    private Vector2 _shotDefaultLocalPos;

    private bool _isGoingToShoot;


    private float _value;
    public override float Value 
    {
        get => _value;
        set {
            _value = value;
            UpdateBar();
        }
    }

    /// <summary>
    /// Example with statesCount 5: a value of 0.45 gives floor(2.25) = 2, and 1 gives 5. Results
    /// outside 0..statesCount are clamped.
    /// </summary>
    public int ValueInt => Mathf.Clamp(Mathf.FloorToInt(_value * statesCount), 0, statesCount);

    protected override void Start()
    {
        base.Start();

        // Stores the flight particles' start position so each shot can reset them after the
        // previous flight moved them.
        _shotDefaultLocalPos = shotFlightPs.transform.localPosition;
    }

    public override void Use()
    {
        base.Use();
        

        // The use animation plays only when the bar is exactly full.
        if(_value != 1f) return;
        PlayUseAnimation();
    }

    public override Vector3 GetCollectPoint() {
        return collectPoint.position;
    }

    public override void UpdateElement() {
        base.UpdateElement();

        if(_prevActive != _active && _active) 
        {
            PlayActiveAnimation();
        }
    }

    public void UpdateBar() 
    {
        int val = ValueInt;
        if(val != _currState) 
        {
            int prevState = _currState;
            _currState = val;
            // ShotCoroutine runs synchronously up to its first yield and sets _isGoingToShoot
            // before it, so the second TryPerformAutoShot call below returns at once.
            if(_currState == statesCount) 
            {
                TryPerformAutoShot();
            }
            else if(_currState == 0) 
            {
                PlayRavageAnimation();
            }
            else if(_currState > prevState) 
            {
                PlayFillAnimation();
            }
            else 
            {
                if(ResourceManager.GetGeneralSettings().DebugMode) Debug.Log("Bad Value passed to EnergyBar!");
            }
        }
        
        // Runs again on every update while the bar stays full, so a shot that was skipped earlier,
        // for example with zero moves left, is retried.
        if(_currState == statesCount) 
        {
            TryPerformAutoShot();
        }
    }
    
    private void TryPerformAutoShot()
    {
        if (SessionAssistant.MovesCount == 0)
            return;

        if (_isGoingToShoot)
            return;

        StartCoroutine(ShotCoroutine());
    }

    IEnumerator ShotCoroutine() {
        if (_isGoingToShoot) yield break; //second check To prevent simultaneous calls
        _isGoingToShoot = true; //set second state immediately before first step to prevent simultaneous calls

        // The counter stays raised until one of the two decrements below, whether the shot lands
        // or no slot is found.
        SessionAssistant.Instance.CannonBomb++; 

        yield return new WaitUntil(SessionAssistant.Instance.CanIBlast);
        // A slot set in CustomSlotForNextShot takes precedence over a random one and is used for
        // one shot only.
        Slot targetSlot = CustomSlotForNextShot ?? FieldAssistant.main.GetRandomSlotToReplaceChip();
        CustomSlotForNextShot = null;

        if(targetSlot == null) 
        {
            _isGoingToShoot = false;
            SessionAssistant.Instance.CannonBomb--;
            yield break;
        }

        SessionAssistant.Instance.CannonShotsCount++; 
        SessionAssistant.logic.SpentBeehiveEnergy();

        PlayUseAnimation();

        shotPs.Replay(true);

        Vector3 targetPos = targetSlot.transform.position;
        // Keeps the depth of the particles' parent, so only x and y change during the flight.
        targetPos.z = shotFlightPs.transform.parent.position.z;

        float delay = 1f;
        float shotDur = 0.55f;

        // Marks 1.55 seconds of animation: the 1 s wind-up plus the 0.55 s flight.
        SessionAssistant.AnimateForSeconds(delay + shotDur);

        yield return new WaitForSeconds(delay);

        shotFlightPs.transform.localPosition = _shotDefaultLocalPos;
        shotFlightPs.Replay(true);
        var seq = DOTween.Sequence();
        seq.Append(shotFlightPs.transform.DOMove(targetPos, shotDur));

        yield return seq.WaitForCompletion();
        // Cleared once the flight ends, before the slot is replaced.
        _isGoingToShoot = false;

        shotFlightPs.Stop();
        shotExplosionPs.transform.position = targetPos;
        shotExplosionPs.Replay(true);

        FieldAssistant.main.ReplaceSlotToCannonBomb(targetSlot);
        SessionAssistant.Instance.CannonBomb--; //even if the CannonBomb failed, we still need to release this blocker

        // prevent from too big hesitation. Cannon should max count down to hint once upon a time
        SessionAssistant.Instance.RestartHint();
    }

    private void PlayFilledAnimation()
    {
        skAnimation.state.SetAnimation(0, $"ball_{_currState}", false);
        skAnimation.state.AddAnimation(0, $"idle_{_currState}", true, 0f);

        filledPs.Play(true);
        AudioAssistant.Shot("CannonReady");
    }

    private void PlayRavageAnimation()
    {
        if (_isGoingToShoot)
            return;

        filledPs.Stop();
        if (skAnimation.state != null)
        {
            skAnimation.state.SetAnimation(0, $"idle_0", true);
        }
    }

    private void PlayFillAnimation()
    {
        if (_isGoingToShoot)
            return;

        // Plays the clip for the new state, e.g. ball_3, then queues the looping idle_3.
        skAnimation.state.SetAnimation(0, $"ball_{_currState}", false);
        skAnimation.state.AddAnimation(0, $"idle_{_currState}", true, 0f);

        filledPs.Stop();

        AudioAssistant.Shot("CannonGet");
    }

    private void PlayActiveAnimation()
    {
    }

    private void PlayUseAnimation()
    {
        skAnimation.state.SetAnimation(0, $"shot", false);
        skAnimation.state.AddAnimation(0, $"idle_0", true, 0f);

        filledPs.Stop();
        AudioAssistant.StopCyclic();
        // The shot sound starts 0.75 s after the shot clip.
        this.After(0.75f, () =>
        {
            AudioAssistant.Shot("CannonShot");
        });
    }
}
