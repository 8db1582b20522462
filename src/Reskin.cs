/*
 * Picks the renderer's sprite on Awake: NewYear only for an Event-type level whose key is
 * "NewYear", and Default otherwise.
 */
using UnityEngine;
using Match3Engine;

public class Reskin : MonoBehaviour
{
    public SpriteRenderer SpriteRenderer;

    public Sprite Default;
    public Sprite NewYear;
    
    private void Awake()
    {
        if (LevelLoadController.Match2Type == Match2Type.Event)
        {
            if (LevelLoadController.LevelKey == "NewYear")
            {
                SpriteRenderer.sprite = NewYear;
                return;
            }
        }

        SpriteRenderer.sprite = Default;
    }
}
