using System.Collections.Generic;

/// <summary>
/// Keeps the farm's feedable pets and their feeding state by pet key: a pet that comes back
/// (a new object with the same key) takes up the state of the last one.
/// </summary>
public class FeedingController : MonoSingleton<FeedingController>
{
    private class FeedState
    {
        public int feedTimes, lastFeedingTime, lastFeedCooldown, lastFeedStagesCount;
    }

    private readonly List<FeedableCharacter> _characters = new List<FeedableCharacter>();
    private readonly Dictionary<string, FeedState> _states = new Dictionary<string, FeedState>();

    public IEnumerable<FeedableCharacter> GetFeedableCharacters()
    {
        return _characters;
    }

    public void Register(FeedableCharacter character)
    {
        if (_characters.Contains(character))
            return;
        _characters.Add(character);
        FeedState state;
        if (character.PetKey != null && _states.TryGetValue(character.PetKey, out state))
        {
            character.FeedTimes = state.feedTimes;
            character.LastFeedingTime = state.lastFeedingTime;
            character.LastFeedCooldown = state.lastFeedCooldown;
            character.LastFeedStagesCount = state.lastFeedStagesCount;
        }
    }

    public void Unregister(FeedableCharacter character)
    {
        _characters.Remove(character);
    }

    public void Store(FeedableCharacter character)
    {
        if (character.PetKey == null)
            return;
        _states[character.PetKey] = new FeedState
        {
            feedTimes = character.FeedTimes,
            lastFeedingTime = character.LastFeedingTime,
            lastFeedCooldown = character.LastFeedCooldown,
            lastFeedStagesCount = character.LastFeedStagesCount
        };
    }
}
