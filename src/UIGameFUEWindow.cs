using TMPro;
using UnityEngine;

/// <summary>
/// Guide window of the garden: loads the guide's UIFUEObject (Resources "FUE/<name>") into its root
/// and shows the guide's text box where a stage asks.
/// </summary>
public class UIGameFUEWindow : UIBaseWindow
{
    public RectTransform fueRoot;
    public RectTransform textBox;
    public TMP_Text textElement;

    private UIFUEObject _fueObject;

    public void LoadFUE(string fueName)
    {
        if (_fueObject != null)
            Destroy(_fueObject.gameObject);
        var prefab = ResourceManager.GetResource<UIFUEObject>("FUE", fueName);
        if (prefab == null)
        {
            Debug.LogError("[UIGameFUEWindow.LoadFUE] Cant find FUE: " + fueName);
            return;
        }
        _fueObject = Instantiate(prefab, fueRoot != null ? fueRoot : transform, false);
        _fueObject.OnOpen(this);
    }

    public void ShowTextBox(string localizationTextKey, RectTransform position)
    {
        textBox.gameObject.SetActive(true);
        textBox.position = position.position;
        textElement.text = Language.Get(localizationTextKey, "FUE");
    }

    public void HideTextBox()
    {
        textBox.gameObject.SetActive(false);
    }
}
