/*
 * Shows one journal animal area as a card. OnOriginSet pulls saved progress for the area from the
 * animal area controller into the Origin record, then UpdateImage draws the name, progress bar,
 * counter and lock state. A click passes the area id to the parent container.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UIAnimalAreaObject : UIObject<JournalAnimalArea>
{
    public UIAnimalAreaContainer parentContainer;
    public Image photoImage;
    public Image lockedPhotoImage;
    public TMP_Text textElement;
    public TMP_Text progressElement;
    public Slider progressSlider;
    public Button button;

    public AnimalAreaData data;
    

    void Start()
    {
    }

    protected override void OnOriginSet()
    {
        // If no saved data exists for this id, Origin keeps its own CurrentLevel, and UpdateImage
        // still runs.
        if (GameController.Instance.AnimalAreaController.TryGetData(Origin.Id, out data))
        {
            // The saved level overrides Origin's level, while the max level flows the other way,
            // from Origin into the saved data.
            Origin.CurrentLevel = data.currentLevel;
            data.maxLevel = Origin.MaxLevels;
        }
        UpdateImage();
    }

    public void UpdateImage()
    {
        textElement.text = !Origin.Unlocked ? Origin.UnavailableName : Origin.LocalizedName;
        // The slider uses a 0–100 scale, so level 3 of 12 gives 3/12*100 = 25. The float cast
        // avoids integer division, which would give 0 here.
        progressSlider.value = (float)Origin.CurrentLevel/Origin.MaxLevels * 100f;
        progressElement.text = string.Format("{0} / {1}", Origin.CurrentLevel, Origin.MaxLevels);
        progressSlider.gameObject.SetActive(Origin.Unlocked);
        if(lockedPhotoImage)
        {
            lockedPhotoImage.gameObject.SetActive(!Origin.Unlocked);
        }
        button.interactable = Origin.Unlocked;
    }

    public void OnChoise()
    {
        parentContainer.OnChoiseArea(Origin.Id);
    }
}
