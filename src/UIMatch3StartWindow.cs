/*
 * Match-3 start window: each time it opens it shows the player's current match-3 level, and its
 * play button asks the SceneLoader singleton to try starting a match-3 game.
 */
using Match3Engine;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UIMatch3StartWindow : UISimpleWindow
{
    public RectTransform TasksListContainer;
    public GameObject TaskElevent;
    public TMP_Text MatchLevelCountText;
    public Button ButtonPlay;
    private System.Collections.Generic.Dictionary<string, UIMatch3TaskElement> _taskList = new System.Collections.Generic.Dictionary<string, UIMatch3TaskElement>();

    protected override void CreateWindow()
    {
        base.CreateWindow();
        ButtonPlay.onClick.AddListener(OnButtonPlayClick);

    }

    public override void OpenWindow()
    {
        base.OpenWindow();
        // Set on every open, after the base window opens, so the label follows level changes
        // between openings.
        MatchLevelCountText.text = GameController.Instance.GetMatch3Level(false, false).ToString();
    }

    private void AddTaskElement()
    {
        var element = Instantiate(TaskElevent.gameObject).GetComponent<UIMatch3TaskElement>();
        element.transform.SetParent(TasksListContainer, false);
        element.SetTask("apple", "Collect apple");
    }

    public void OnButtonPlayClick()
    {
        MonoSingleton<SceneLoader>.Instance.TryStartMatch3();
    }
}
