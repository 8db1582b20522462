using UnityEngine;

/// <summary>
/// A pet that can be fed: each feeding starts a cooldown (cooldowns[n] for the n-th feeding, the
/// last one repeating) before it can be fed again. Its state is kept by FeedingController under
/// PetKey, so it outlives the pet's object.
/// </summary>
public class FeedableCharacter : MonoBehaviour
{
    public string PetKey;
    public int[] cooldowns = { 3600 };

    public int FeedTimes { get; set; }
    public int LastFeedingTime { get; set; }
    public int LastFeedCooldown { get; set; }
    public int LastFeedStagesCount { get; set; }

    /// <summary>
    /// Unix time when the pet can be fed again.
    /// </summary>
    public int CooldownEnd
    {
        get { return LastFeedingTime + LastFeedCooldown; }
    }

    public bool CanFeed()
    {
        return DateTimeUtils.GetCurrentTime() >= CooldownEnd;
    }

    /// <summary>
    /// stagesCount is the number of stages of the feeding idle that was played.
    /// </summary>
    public bool Feed(int stagesCount)
    {
        if (!CanFeed())
            return false;
        LastFeedCooldown = cooldowns.Length > 0 ? cooldowns[Mathf.Min(FeedTimes, cooldowns.Length - 1)] : 0;
        FeedTimes++;
        LastFeedingTime = DateTimeUtils.GetCurrentTime();
        LastFeedStagesCount = stagesCount;
        FeedingController.Instance.Store(this);
        return true;
    }

    void OnEnable()
    {
        FeedingController.Instance.Register(this);
    }

    void OnDisable()
    {
        if (FeedingController.HasInstance)
            FeedingController.Instance.Unregister(this);
    }
}
