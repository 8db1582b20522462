/*
 * Runs the full-size beehive visual that a 2x2 group of beehive parts shares. Each nearby match
 * raises NearMatchesCount, which shows more rings and, from three on, bees. Counting then pauses
 * until a one-second input lock ends or a move completes. When the beehive is destroyed, it sends
 * up to three bees to chips and makes each target slot match. It reports a collect at 60% of its
 * destroy tween and returns itself to the pool when the tween ends. Init must run before
 * destruction, because Check reads the origin part.
 */
using DG.Tweening;
using Match3Engine;
using Spine.Unity;
using System;
using System.Collections;
using System.Linq;
using UnityEngine;
using Assets.Scripts.Utilities;
using Match3Engine.Creator;

public class BeehiveFull : MonoBehaviour, IUnityPoolable
{
    /// <summary>
    /// Index into PoolManager's BerryCrushEffect_Pools, used when the collect call succeeds;
    /// CrushEffect is the index used when it fails.
    /// </summary>
    public int CrushEffectCollect;
    public int CrushEffect;

    [SerializeField] private int _maxMatchesCount = 3;

    [SerializeField] private Transform _beehiveRoot;
    [SerializeField] private Transform _ringsRoot;
    [SerializeField] private Transform _beesRoot;
    [SerializeField] private TweenSet _ringApparanceSet;
    [SerializeField] private TweenSet _destroySet;
    [SerializeField] private TweenSet _beeAppearanceSet;
    [SerializeField] private TweenSet _beeFlySet;
    [SerializeField] private TweenSet _beehiveChargeSet;
    [SerializeField] private float _beeAppearanceDuration = .35f;
    [SerializeField] private Transform _beeAppearFrom;
    [SerializeField] private float _destroyDelay = .2f;
    [SerializeField] private TweenSet _flyToTaskTweenSet;

    /// <summary>
    /// Clamped to 0.._maxMatchesCount+1, so 0..4 with the default of 3.
    /// </summary>
    private int _nearMatchesCount;
    /// <summary>
    /// Set after every accepted change. Cleared by UnLock, ProcessCompletedMove, ResetMatchCounting
    /// and OnPoolEnter. While it is set, writes to NearMatchesCount are dropped.
    /// </summary>
    private bool _matchCountingDisabled;

    private System.Collections.Generic.List<SpriteRenderer> _rings;
    private System.Collections.Generic.List<SkeletonAnimation> _bees;
    private bool _isDestroyed;

    public int NearMatchesCount
    {
        get => _nearMatchesCount;
        set
        {
            if (_matchCountingDisabled)
                return;

            // Input stays locked for one second, until UnLock runs, so the charge tween and the
            // ring and bee updates can play.
            ControlAssistant.LockInput();
            _nearMatchesCount = Mathf.Clamp(value, 0, _maxMatchesCount + 1);

            _beehiveChargeSet.Apply(_beehiveRoot);

            UpdateRings();
            // Bees appear only once the count reaches 3 or more. Below that, only the rings
            // change.
            if (_nearMatchesCount > 2)
            {
                UpdateBees();
            }

            _matchCountingDisabled = true;
            StartCoroutine(UnLock());
        }
    }

    IEnumerator UnLock()
    {
        yield return new WaitForSeconds(1f);

        ControlAssistant.UnlockInput();

        _matchCountingDisabled = false;
    }

    /// <summary>
    /// With the default max of 3, the third accepted match makes the hive ready.
    /// </summary>
    public bool IsReadyForDestroy => NearMatchesCount >= _maxMatchesCount;

    private void Awake()
    {
        SessionAssistant.OnCompletedMove += ProcessCompletedMove;
        _rings = _ringsRoot.GetComponentsInChildren<SpriteRenderer>().ToList();
        _bees = _beesRoot.GetComponentsInChildren<SkeletonAnimation>().ToList();
        UpdateRings();
        UpdateBees();

        // These session handlers are lambdas. OnDestroy does not remove them; it only unsubscribes
        // ProcessCompletedMove.
        SessionAssistant.OnNextSessionStart += () => SessionAssistant.ObjectsToDestroyOnSessionStart.Add(gameObject);
        SessionAssistant.OnNextSessionEnd += () =>
        {
            if (gameObject != null)
                Destroy(gameObject);
        };
    }

    private void OnDestroy()
    {
        SessionAssistant.OnCompletedMove -= ProcessCompletedMove;
    }

    public void OnPoolEnter()
    {
        _isDestroyed = false;
        _matchCountingDisabled = false;
        // Assigning through the property runs the whole setter, including the input lock and the
        // one-second UnLock. Clearing the flag first keeps the reset from being dropped.
        NearMatchesCount = 0;
        _originBeehivePart = null;
    }

    public void OnPoolExit()
    {
    }

    public Action DespawnAction { get; set; }
    public void Despawn()
    {
        gameObject.SetActive(false);
    }

    public void ResetMatchCounting()
    {
        _matchCountingDisabled = false;
    }

    private BeehivePart _originBeehivePart;

    public void Init(BeehivePart originPart)
    {
        _originBeehivePart = originPart;
    }

    public void PlayDestroy(Match3Engine.Chip triggerChip)
    {
        // Makes destruction run once per pool cycle. OnPoolEnter clears the flag.
        if (_isDestroyed)
            return;

        _isDestroyed = true;
        StartCoroutine(DestroyRoutine(triggerChip));
        AudioAssistant.Shot("AcornCrush");
    }

    IEnumerator DestroyRoutine(Match3Engine.Chip triggerChip)
    {
        // Raises the session's animate counter. The OnComplete below lowers it again, so the
        // session treats the hive as busy until the destroy tween ends.
        MonoSingleton<SessionAssistant>.Instance.animate++;
        yield return new WaitForSeconds(_destroyDelay);

        SendBees(triggerChip);
        var destroySeq = _destroySet.Apply(transform);
        // Example: a destroy tween lasting 1s runs Check at 0.6s, while the hive is still
        // shrinking.
        this.After(destroySeq.Duration(true) * 0.6f, () => {
            Check(); 
        });
        destroySeq.OnComplete(() =>
        {
            Despawn();
            MonoSingleton<SessionAssistant>.Instance.animate--;
        });
    }

    private void Check()
    {
        // Collect returns whether the item was taken by a task. That result picks which pooled
        // crush effect spawns at the hive's position.
        if (SessionAssistant.logic.Collect(new CollectItemData()

        {

            id = 22,//id берём из конфигов таргетов (тот, что находится в Match3Level.Constants.cs)

            item = _originBeehivePart.transform, //главный объект, за которым будем следить в таске

            bornPos = _originBeehivePart.transform.position, //координаты, откуда полетят монетки, можно оставить пустым

            customTweenSet = _flyToTaskTweenSet,

            copyItemLocalScale = false,

            startScale = Vector3.zero

        }))
        {

            MonoSingleton<PoolManager>.Instance.BerryCrushEffect_Pools[CrushEffectCollect].GetObject().Spawn(null, transform.position);

        }

        else
        {


            MonoSingleton<PoolManager>.Instance.BerryCrushEffect_Pools[CrushEffect].GetObject().Spawn(null, transform.position);

        }


    }
       
    

    void ProcessCompletedMove()
    {
        _matchCountingDisabled = false;
    }

    void UpdateBees()
    {
        // Runs over _maxMatchesCount bees, so _bees must hold at least that many children.
        for (int i = 0; i < _maxMatchesCount; i++)
        {
            if (i < _nearMatchesCount)
            {
                // Bees that are already visible keep their place. Only newly shown bees jump to
                // _beeAppearFrom and tween back to their rest position.
                if (_bees[i].gameObject.activeSelf)
                    continue;

                var targetPos = _bees[i].transform.position;
                _bees[i].transform.position = _beeAppearFrom.position;
                _beeAppearanceSet.Apply(_bees[i].transform,
                    new TweenSet.Args {TargetPos = targetPos});
                _bees[i].gameObject.SetActive(true);
            }
            else
            {
                _bees[i].gameObject.SetActive(false);
            }
        }
    }

    void UpdateRings()
    {
        // Rings are split into equal groups, one group per match. Example: 9 rings with max 3 give
        // groups of 3, so a count of 2 shows the first 6 rings.
        var ringsGroupLength = _rings.Count / _maxMatchesCount;
        for (int i = 0; i < _rings.Count; i++)
        {
            if (i < _nearMatchesCount * ringsGroupLength)
            {
                if (_rings[i].gameObject.activeSelf)
                    continue;

                _rings[i].gameObject.SetActive(true);
                _ringApparanceSet.Apply(_rings[i].transform, new TweenSet.Args {SpriteRenderer = _rings[i]});
            }
            else
            {
                _rings[i].gameObject.SetActive(false);
            }
        }
    }

    void SendBees(Match3Engine.Chip triggerChip)
    {
        System.Collections.Generic.List<Slot> slots = null;

        if (triggerChip != null)
        {
            // Targets are first chips of the trigger chip's colour. If there is no trigger chip or
            // no chip of that colour, the largest simple-chip group is used instead.
            slots = Match3Engine.FieldAssistant.main.GetOneColorChipSlots(triggerChip.id, null);
        }

        if ((slots != null && slots.Count == 0) || slots == null)
        {
            slots = GetAutoTargetSlots();
            if (slots == null)
                return;
        }

        var targetChips = new System.Collections.Generic.List<Slot>();

        // At most three distinct slots are picked at random. Each pick is removed from the list so
        // it cannot be chosen twice.
        const int maxBees = 3;
        for (int i = 0; i < maxBees; i++)
        {
            if (slots.Count == 0)
                break;

            var slot = slots.GetRandom();
            targetChips.Add(slot);
            slots.Remove(slot);
        }

        for (int i = 0; i < _bees.Count; i++)
        {
            var bee = _bees[i];
            bee.gameObject.SetActive(true);
            bee.AnimationState.SetAnimation(0, "justWings", true);

            // Bees beyond the number of targets stay hidden. Example: two targets send bees 0 and
            // 1 and hide the rest.
            if (i >= targetChips.Count)
            {
                bee.gameObject.SetActive(false);
                continue;
            }

            var targetSlot = targetChips[i];
            var beeLocalPos = bee.transform.localPosition;
            // The bee is unparented so the fly tween moves it in world space, apart from the
            // hive's own destroy tween.
            bee.transform.SetParent(null);

            var seq = _beeFlySet.Apply(bee.transform, new TweenSet.Args
            {
                TargetPos = targetSlot.transform.position
            });
            // Keeps the session marked as animating for the whole flight.
            SessionAssistant.AnimateForSeconds(seq.Duration(true));

            seq.OnComplete(() =>
            {
                bee.gameObject.SetActive(false);
                // Puts the bee back under _beesRoot at its saved local position, so a pooled hive
                // reuses it in place.
                bee.transform.SetParent(_beesRoot);
                bee.transform.localPosition = beeLocalPos;

                // The slot is matched only when its bee arrives.
                targetSlot.ProcessMatch(true);
            });
        }
    }

    System.Collections.Generic.List<Slot> GetAutoTargetSlots()
    {
        // Returns null, not an empty list, when there is no group. SendBees then sends no bees.
        var gr = Match3Engine.FieldAssistant.main.GetMostCountSimpleChipsGroup();
        if (gr == null || !gr.Any())
            return null;

        var slots = gr.Select(chip => chip.GetChip().parentSlot.slot)
            .ToList();
        return slots;
    }
}
