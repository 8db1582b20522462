/*
 * Maps arrow keys to the four movement flags and mouse wheel direction to zoom in or out, polled
 * every physics step.
 */
using UnityEngine;

public class KeyboardInputController : BaseInputController
{
    private void FixedUpdate()
    {
        MovingDown = Input.GetKey(KeyCode.DownArrow);
        MovingUp = Input.GetKey(KeyCode.UpArrow);
        MovingRight = Input.GetKey(KeyCode.RightArrow);
        MovingLeft = Input.GetKey(KeyCode.LeftArrow);
        // A still wheel reads 0, which leaves both zoom flags false.
        ZoomIn = Input.GetAxis("Mouse ScrollWheel") > 0;
        ZoomOut = Input.GetAxis("Mouse ScrollWheel") < 0;
    }
}
