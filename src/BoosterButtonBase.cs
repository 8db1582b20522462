/*
 * Button base storing a booster type, and a shop subclass adding highlight, plus, counter and
 * tween references.
 */
using UnityEngine;

public class BoosterButtonBase : MonoBehaviour
{
    public BoosterType boosterType;
}

public class ShopBoosterButtonBase : BoosterButtonBase
{
    public UnityEngine.UI.Image highlight;
    public GameObject plusIcon;
    public GameObject counterIcon;
    protected TMPro.TMP_Text counterText;
    protected DG.Tweening.Sequence _highlightSq;
}
