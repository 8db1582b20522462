using Assets.Scripts.Quests;
using TMPro;
using UnityEngine;

/// <summary>
/// The banner of the game UI that announces a new quest: it shows the quest's title, comes in
/// from the right or the left side and hides itself after the given time.
/// </summary>
public class UIQuestNotification : MonoBehaviour
{
    public TMP_Text questTitle;
    public GameObject goRight;
    public GameObject goLeft;

    public void ShowNotification(Quest quest, float duration, bool right)
    {
        questTitle.text = Language.Get(string.Format("{0}.Title", quest.Id), "Quests");
        if (goRight != null)
        {
            goRight.SetActive(right);
        }
        if (goLeft != null)
        {
            goLeft.SetActive(!right);
        }
        CancelInvoke("Hide");
        gameObject.SetActive(true);
        Invoke("Hide", duration);
    }

    private void Hide()
    {
        gameObject.SetActive(false);
    }
}
