using System.Collections.Generic;
using System.Linq;

/// <summary>
/// A historical photo of the journal, put together from fragments the player unlocks.
/// </summary>
public class HistoricalPhoto
{
    public string Id { get; set; }

    public List<PhotoFragment> fragments = new List<PhotoFragment>();

    public bool IsAllFragmentsLocked()
    {
        return fragments.All(x => !x.Unlocked);
    }

    public bool IsAllFragmentsUnlocked()
    {
        return fragments.All(x => x.Unlocked);
    }

    public IEnumerable<PhotoFragment> GetUnlockedFragments()
    {
        return fragments.Where(x => x.Unlocked);
    }

    /// <summary>
    /// Unlocks the fragments whose ids the saved progress lists; unknown ids are skipped.
    /// </summary>
    public void ApplyProgress(List<string> unlockedFragments)
    {
        foreach (PhotoFragment fragment in fragments)
        {
            if (unlockedFragments.Contains(fragment.Id))
            {
                fragment.Unlocked = true;
            }
        }
    }
}
