/*
 * Journal entry for an animal area: the unlock state picks between two sprite names, and the name
 * and description are fetched from the Journal localization table using the area Id.
 */
using UnityEngine;

public class JournalAnimalArea
{
    public string Id { get; set; }
    public bool Unlocked { get; set; }
    public string UnlockedSprite { get; set; }
    public string LockedSprite { get; set; }

    public int MaxLevels { get; set; }
    public int CurrentLevel { get; set; }

    public string CurrentSpriteName
    {
        get
        {
            if(!Unlocked)
            {
                return LockedSprite;
            }

            return UnlockedSprite;
        }
    }

    public string LocalizedName
    {
        get
        {
            // E.g. Id ducks looks up AnimalArea.ducks.Name; the description follows the same
            // pattern with .Desc.
            return Language.Get(string.Format("AnimalArea.{0}.Name", Id), "Journal");
        }
    }

    public string UnavailableName
    {
        get
        {
            return Language.Get("AnimalArea.Unavailable.Name", "Journal");
        }
    }

    public string LocalizedDescription
    {
        get
        {
            return Language.Get(string.Format("AnimalArea.{0}.Desc", Id), "Journal");
        }
    }    
}
