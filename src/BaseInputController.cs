using UnityEngine;

/// <summary>
/// Base of the garden camera's extra inputs: the kind of input (keyboard, ...) sets these flags
/// and CameraController reads them each frame; touch drag and pinch it reads from Input itself.
/// </summary>
public class BaseInputController : MonoBehaviour
{
    public bool MovingUp { get; protected set; }
    public bool MovingDown { get; protected set; }
    public bool MovingLeft { get; protected set; }
    public bool MovingRight { get; protected set; }
    public bool ZoomIn { get; protected set; }
    public bool ZoomOut { get; protected set; }
}
