using UnityEngine;

/// <summary>
/// The exclamation point of a dialogue character image; hidden until Init shows it.
/// </summary>
public class CharacterDialogueExplanationPoint : MonoBehaviour
{
    [SerializeField] private GameObject point;

    public void Init()
    {
        if (point != null)
        {
            point.SetActive(true);
        }
    }
}
