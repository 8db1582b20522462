/*
 * Concrete UIBaseWindow with no extra behaviour, since CreateWindow only defers to the base.
 */
using UnityEngine;

public class UISimpleWindow : UIBaseWindow
{
    protected override void CreateWindow()
    {
        base.CreateWindow();
    }
}
