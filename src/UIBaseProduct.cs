/*
 * Base UI view for a product, holding its serialized product data, icon and label.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public abstract class UIBaseProduct : MonoBehaviour
{
  public string endPointId;
  public Image icon;
  public TMP_Text text;

  [SerializeField]
  protected Products.BaseProduct origin;
  [SerializeField]
  protected RectTransform rectTransform;

  public virtual Products.BaseProduct Origin
  {
    get => this.origin;
    set => this.origin = value;
  }

  public void SetTextField(TMP_Text textFieldPrefab)
  {
    // Without a parent transform no label is created, and text keeps its old value.
    if (this.rectTransform == null)
      return;
    TMP_Text instance = UnityEngine.Object.Instantiate<TMP_Text>(textFieldPrefab, this.rectTransform);
    instance.transform.localPosition = Vector3.zero;
    instance.transform.localRotation = Quaternion.identity;
    instance.transform.localScale = Vector3.one;
    this.text = instance;
  }

  [ContextMenu("SetIconAuto")]
  public void SetIcon()
  {
    // Takes the first Image on this object or its children; it can be run from the inspector's
    // context menu.
    this.icon = this.GetComponentInChildren<Image>();
  }
}
