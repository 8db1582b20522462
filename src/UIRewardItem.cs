using TMPro;
using UnityEngine;

/// <summary>
/// One reward of a mail, in the prefab named by the reward (MailRewardBase.GetUIPrefabName).
/// </summary>
public class UIRewardItem : MonoBehaviour
{
    public TMP_Text text;

    public void SetReward(MailRewardBase reward)
    {
        if (text != null)
            text.text = reward.GetUIText();
    }
}
