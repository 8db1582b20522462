using UnityEngine;
using TMPro;
using UnityEngine.UI;

/// <summary>
/// A booster offered with extra moves in the out-of-moves and time-up windows: its icon and the
/// count given (empty for one).
/// </summary>
public class UIBoosterInFail : MonoBehaviour
{
    public Image Image;
    public TMP_Text Label;
}
