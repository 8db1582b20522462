/*
 * A window type with no behavior beyond UIBaseWindow.
 */
using UnityEngine;

public class UIWaitBackground : UIBaseWindow
{
    
}
