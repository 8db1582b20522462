/*
 * Reads the TMP input field on the same object and pushes its value into the timer-bomb moves
 * count of each listed AddChipAction. It does this once in Start and again on every edit.
 */
using UnityEngine;
using Match3Engine.Creator;
using TMPro;

public class TimerBombArgsSetter : MonoBehaviour
{
    public AddChipAction[] Actions;

    private void Start()
    {
        TMP_InputField input = GetComponent<TMP_InputField>();

		input.onValueChanged.AddListener(HandleValue);

        ModifyArgs(input.text);
    }
    void HandleValue(string s)
    {
        ModifyArgs(s);
    }

    void ModifyArgs(string s)
    {
        int parsedValue;
        // TryParse yields 0 on failure, so empty text, "abc" and "-3" all end up as 1.
        int.TryParse(s, out parsedValue);
        if (parsedValue <= 0)
            parsedValue = 1;

        foreach (var a in Actions)
            a.chipAddingArgs.TimerBombMovesCount = parsedValue;
    }
}
