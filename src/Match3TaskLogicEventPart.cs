/*
 * Base class for event parts that plug into the match-3 level flow through IMatch3TaskLogic. Every
 * hook has an empty or pass-through default, so subclasses override only the moments they care
 * about. The level-end routines finish immediately, availability and activity default to true, and
 * CompleteLevel raises OnCompleteLevel for listeners. Parts are ordered by Prior through
 * CompareTo.
 */
using System.Collections;
using UnityEngine;
using Match3Engine;
using Match3Engine.Core.EventSystem;
using Match3Level;

public abstract class Match3TaskLogicEventPart : EventPart, IMatch3TaskLogic
{
    [SerializeField]
    protected int m_Prior;
    public int Prior { get { return m_Prior; } set { m_Prior = value; } }

	public virtual bool IsLogicAvailable()
    {
        return true;
    }

    public event System.Action OnCompleteLevel;

    public virtual IEnumerator FinishLevelRoutine()
    {
        yield break;
    }

    public virtual IEnumerator NoTimeRoutine()
    {
        yield break;
    }

    public virtual IEnumerator NoMovesRoutine()
    {
        yield break;
    }

    public virtual IEnumerator LizzardRunAwayRoutine()
    {
        yield break;
    }

    public virtual void StartLevel()
    {
        
    }

    public virtual void QuitLevel()
    {
        
    }

    public virtual void CompleteLevel()
    {
        // Raises the completion event through EventHelper.SafeCall; subclasses overriding this
        // should call base to keep listeners notified.
        EventHelper.SafeCall(OnCompleteLevel);
    }

    public virtual void SetExtraBoosters()
    {
        
    }

    public virtual void OnFirstMove()
    {
        
    }

    public virtual void SendRewardsAfterConvert(System.Collections.Generic.List<LevelReward> rewards)
    {
        
    }

    public virtual void SendRewardsBeforeConvert(System.Collections.Generic.List<LevelReward> rewards)
    {
        
    }

    public virtual void OnExplosiveChainEnd(Vector3 pos, int length)
    {
        
    }

    public virtual void AddCollectItem(int slotId, int count)
    {
        
    }

    public virtual void SendRewardsData(RewardsData rewardsData)
    {
        
    }

    public int CompareTo(IMatch3TaskLogic other)
    {
        // Sorts by ascending Prior; equal priorities compare as equal, so their relative order is
        // not fixed.
        if (Prior == other.Prior)
        {
            return 0;
        }

        return Prior > other.Prior ? 1 : -1;
    }

    public virtual bool IsActive()
    {
        return true;
    }
}
