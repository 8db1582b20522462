using Match3Engine;
using UnityEngine;
using TMPro;
using UnityEngine.UI;

/// <summary>
/// One goal on the level's goal panel: the target's icon (Resources/UI/Match3/Targets/id) and
/// what is left to collect; the check mark shows once the goal is reached.
/// </summary>
public class UICollectTaskInfo : MonoBehaviour
{
    public const string IconsPath = "UI/Match3/Targets/";

    public Image icon;
    public TMP_Text label;
    public GameObject completeMark;

    public int TargetId { get; private set; }

    public void SetIcon(int id)
    {
        TargetId = id;
        if (icon)
            icon.sprite = Resources.Load<Sprite>(IconsPath + id);
    }

    /// <summary>
    /// Shows the count still to collect; none left shows the check mark instead.
    /// </summary>
    public void SetData(int collected, int need)
    {
        int left = Mathf.Max(0, need - collected);
        SetData(left.ToString(), left);
    }

    /// <summary>
    /// A goal without a target count shows only how many were collected.
    /// </summary>
    public void SetData(int collected)
    {
        SetData(collected.ToString(), 1);
    }

    public void SetData(string text, int left)
    {
        bool done = left <= 0;
        if (label)
        {
            label.text = text;
            label.gameObject.SetActive(!done);
        }
        if (completeMark)
            completeMark.SetActive(done);
    }

    /// <summary>
    /// Where items collected for this goal fly to.
    /// </summary>
    public Vector3 GetPos()
    {
        return transform.position;
    }
}
