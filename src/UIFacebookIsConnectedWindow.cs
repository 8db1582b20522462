/*
 * A window type with no behavior beyond what it inherits from UIBaseWindow.
 */
using UnityEngine.SceneManagement;
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class UIFacebookIsConnectedWindow : UIBaseWindow {
}
