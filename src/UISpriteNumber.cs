/*
 * Shows an integer as a row of digit images cloned from a hidden template under the template's
 * parent. Setting Number refreshes them: images are cloned when the number has more digits than
 * exist, surplus images are hidden, and each shown image takes its digit's sprite at native size.
 */
using System.Collections.Generic;
using Assets.Scripts.Utilities;
using UnityEngine;
using UnityEngine.UI;

public class UISpriteNumber : MonoBehaviour
{
    public List<Sprite> DigitSprites;
    public Image Template;

    private List<Image> _images = new List<Image>();
    private int _number;

    public int Number
    {
        get { return _number; }
        set
        {
            _number = value;
            RefreshNumber();
        }
    }

    private void Awake()
    {
        Template.gameObject.SetActive(false);
        // Three images are created up front, so numbers of up to three digits need no cloning.
        while (_images.Count < 3)
            CreateImage();
    }

    private void RefreshNumber()
    {
        var digits = _number.GetDigits();
        for (var i = _images.Count; i < digits.Count; i++)
            CreateImage();

        for (var i = 0; i < _images.Count; i++)
        {
            var isActive = i < digits.Count;
            _images[i].gameObject.SetActive(isActive);
            if (isActive)
            {
                // DigitSprites is indexed by digit value, so it needs entries for 0 through 9.
                _images[i].sprite = DigitSprites[digits[i]];
                _images[i].SetNativeSize();
            }
        }
    }

    private void CreateImage()
    {
        var image = Instantiate(Template, Template.transform.parent);
        _images.Add(image);
        image.gameObject.SetActive(false);
    }
}
