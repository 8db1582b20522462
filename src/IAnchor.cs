using UnityEngine;

/// <summary>
/// A named point of the interface that other elements find through
/// UIMainController.anchorController.
/// </summary>
public interface IAnchor
{
    string Id { get; set; }

    Transform Position { get; set; }
}
