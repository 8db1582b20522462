/*
 * Asset holding the achievement list; whenever Unity validates it in the editor, OnValidate
 * overwrites each entry's Name with its Id as text.
 */
using static Achievements;
using UnityEngine;

[CreateAssetMenu(fileName = "AchievementsSettings", menuName = "Settings/Achievements Settings")]
public class AchievementsSettings : ScriptableObject
{
    public AchievementData[] AchievementsList;

    private void OnValidate()
    {
        foreach (var ach in AchievementsList)
        {
            if (ach.Name != ach.Id.ToString())
            {
                ach.Name = ach.Id.ToString();
            }
        }
    }
}
