/*
 * Holds the image and text fields for one match-3 task entry.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class UIMatch3TaskElement : MonoBehaviour
{
    public Image TaskImage;
    public TMP_Text TaskTitle;
    public TMP_Text TaskCounter;

    public void SetTask(string imageName, string title)
    {

    }
}
