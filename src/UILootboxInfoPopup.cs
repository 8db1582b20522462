/*
 * Lootbox info popup with no behaviour beyond its UIPopupWindow base.
 */
using UnityEngine;

public class UILootboxInfoPopup : UIPopupWindow
{
}
