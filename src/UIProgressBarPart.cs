using TMPro;
using UnityEngine;

/// <summary>
/// Marker of one value on a progress bar, with an optional label of that value.
/// </summary>
public class UIProgressBarPart : MonoBehaviour
{
    [SerializeField] protected TMP_Text m_Text;

    private int _value;

    public int GetValue()
    {
        return _value;
    }

    public void SetValue(int value)
    {
        _value = value;
        if (m_Text != null)
            m_Text.text = value.ToString();
    }
}
