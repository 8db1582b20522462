/*
 * Draws the level path of a checkpoint event as numbered point elements at preset local positions.
 * Init takes the event's checkpoint list and creates one element per position, numbered from 1.
 * UpdateElements reads the player's level from GameController and sets each point to locked,
 * active, unlocked or checkpoint. FillPoints is an editor helper that copies positions from child
 * transforms.
 */
using System.Collections.Generic;
using UnityEngine;

public class UILevelPoints : MonoBehaviour
{
    public List<Vector2> points = new List<Vector2>();
    public UILevelPointStateElement pointElement;
    List<UILevelPointStateElement> pointElements = new List<UILevelPointStateElement>();

    int currentLevel;

    List<int> checkPoints = new List<int>();
    CheckPointLevelEventPart checkPointLevelPart;

    public void Init(CheckPointLevelEventPart m_CheckPointLevelPart)
    {
        checkPointLevelPart = m_CheckPointLevelPart;

        // Holds the same list instance as the event part, not a copy.
        checkPoints = checkPointLevelPart.checkPoints;

        CreateElements();
    }

    void CreateElements()
    {
        for(int i = 0; i < points.Count; i++)
        {
            Vector2 point = points[i];

            UILevelPointStateElement element = Instantiate(pointElement);

            element.Init(i + 1);

            element.transform.SetParent(transform);
            element.transform.localPosition = new Vector3(point.x, point.y, 0);
            element.transform.localScale = new Vector3(1f, 1f, 1f);
            pointElements.Add(element);
        }
    }

    public void UpdateElements()
    {
        currentLevel = MonoSingleton<GameController>.Instance.GetMatch3Level(checkPointLevelPart.match3Data.key, checkPointLevelPart.match3Data.type);

        for(int i = 0; i < pointElements.Count; i++)
        {
            UILevelPointStateElement element = pointElements[i];
            int level = i + 1;

            // Example with checkPoints {4} and current level 3: point 3 is ActiveCheckPoint
            // because 4 follows it. Points 1 and 2 are Unlocked, and points 4 and up are Locked.
            if(currentLevel == level)
            {
                // Level 1 always shows as an active checkpoint.
                if(checkPoints.Contains(level + 1) || currentLevel == 1)
                {
                    element.ChangeState(State.ActiveCheckPoint);
                }
                else
                {
                    element.ChangeState(State.Active);
                }
            }
            else if(currentLevel < level)
            {
                element.ChangeState(State.Locked);
            }
            else if(currentLevel > level)
            {
                // A passed level is marked as a checkpoint when the next level number is in the
                // list.
                if (checkPoints.Contains(level + 1))
                {
                    element.ChangeState(State.CheckPoint);
                }
                else
                {
                    element.ChangeState(State.Unlocked);
                }
            }
        }
    }

    [ContextMenu("Fill Points")]
    public void FillPoints()
    {
        points.Clear();

        Transform[] t = GetComponentsInChildren<Transform>();

        // Starts at 1 because GetComponentsInChildren also returns this object's own Transform
        // first.
        for (int i = 1; i < t.Length; i++)
        {
            Vector2 point = new Vector2(t[i].localPosition.x, t[i].localPosition.y);
            points.Add(point);
        }
    }
}
