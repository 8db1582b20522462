using System.Collections.Generic;
using Assets.Scripts.Core;
using Assets.Scripts.Quests;
using Shop;

/// <summary>
/// Mends a loaded save before it is applied, so that entries older versions left behind do not
/// break the game: entries of things that no longer exist, and repeated entries (the first one
/// counts).
/// </summary>
public class RepairSaveManager
{
    private SaveUserData Save
    {
        get { return StorageController.Instance.SavesData; }
    }

    /// <summary>
    /// Drops saved quests that the quest system does not know and repeated ones.
    /// </summary>
    public void RepairSavesQuests()
    {
        HashSet<string> seen = new HashSet<string>();
        Save.questData.quests.RemoveAll(quest =>
        {
            string id = quest.NameId != null ? quest.NameId.StringID : null;
            return string.IsNullOrEmpty(id) || !seen.Add(id) || QuestSystem.Instance.GetQuestByName(id) == null;
        });
    }

    /// <summary>
    /// Keeps one saved entry per buff type.
    /// </summary>
    public void RepairBuffSaves()
    {
        HashSet<BuffType> seen = new HashSet<BuffType>();
        Save.progressData.BuffsData.RemoveAll(buff => !seen.Add(buff.type));
    }

    /// <summary>
    /// Drops saved shop items (clothes and the rest) that the shop no longer sells, and repeated
    /// ones.
    /// </summary>
    public void RepairClothesSaves()
    {
        HashSet<string> known = new HashSet<string>();
        foreach (ShopItem item in ShopController.Instance.shopItems)
            known.Add(item.key);
        HashSet<string> seen = new HashSet<string>();
        Save.shopData.shopItems.RemoveAll(item =>
        {
            string id = item.keyId != null ? item.keyId.StringID : null;
            return string.IsNullOrEmpty(id) || !known.Contains(id) || !seen.Add(id);
        });
    }

    /// <summary>
    /// After a chapter's buildings are loaded: the skins bought in the shop are marked purchased
    /// on their buildings.
    /// </summary>
    public void RepairSave()
    {
        ShopController.Instance.RepairItems();
    }
}
