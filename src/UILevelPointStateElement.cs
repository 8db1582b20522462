/*
 * Shows one level point on the event map: Init writes the level number into every label.
 * ChangeState shows only the GameObjects configured for the given state.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class UILevelPointStateElement : MonoBehaviour
{
    State currentState;

    public List<StateData> statesData = new List<StateData>();
    public List<TMP_Text> levelTexts = new List<TMP_Text>();

    public void Init(int level)
    {
        for(int i = 0; i < levelTexts.Count; i++)
        {
            levelTexts[i].SetText(level.ToString());
        }
    }

    public void ChangeState(State state)
    {
        currentState = state;

        for(int i = 0; i < statesData.Count; i++)
        {
            StateData data = statesData[i];

            // Every entry whose state matches is activated and all others hidden, so several
            // objects may share a state.
            data.element.SetActive(data.state == state);
        }
    }
}

[System.Serializable]
public class StateData
{
    public State state;
    public GameObject element;
}
