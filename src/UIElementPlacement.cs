/*
 * Holds a serialized list of RectTransform positions for other code to read.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;

public class UIElementPlacement : MonoBehaviour
{
    public RectTransform[] positions;
}
