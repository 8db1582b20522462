/*
 * The main New Year event window. Its play button starts the next event level, and a row of
 * snowflakes shows each reward pack and whether it has been received. A cheat input sets progress
 * directly, and a button opens the info popup. Every open refreshes the button, the cheat root and
 * the snowflakes from the event item cast during InitElements.
 */
using Assets.Scripts.Cutscene;
using Match3Engine;
using UnityEngine;
using UnityEngine.UI;

namespace LineEvent.NewYearEvent {
    public class UINewYearPopup : UISpecialEventPopup
    {
       [SerializeField] private Button                     playButton;
       [SerializeField] private TMPro.TextMeshProUGUI      playButtonText;
       [SerializeField] private UISnowflake[]              snowflakes;
       [SerializeField] private RectTransform              placePrefab;
       [SerializeField] private Transform                  mainTransform;
       [SerializeField] private GameObject                 cheatRoot;
       [SerializeField] private InputField                 inputField;
 
       private const int                ReferensWidth  = 1920;
       private const int                ReferensHeight = 1080;
 
       private      NewYearEventItem newYearEventItem;
 
       public override void InitElements() {
          base.InitElements();
 
          newYearEventItem = (NewYearEventItem) m_SpecialEvent;
 
          // When the screen is wider than 16:9, the content is scaled down by height / (width ×
          // 0.5625). For example, 2560×1080 gives 1080 / 1440 = 0.75; screens at 16:9 or narrower
          // keep their scale.
          var width = (float) Screen.width / Screen.height;
          var height = 16f / 9f;
          if (width > height) {
             var scale = Screen.height / (Screen.width * 0.5625f);
             mainTransform.localScale = Vector3.one * scale;
          }
       }
 
       public override void OpenWindow() {
          base.OpenWindow();
 
          RefreshWindow();
       }
 
       public void PlayButtonClick() {
          // Clicks are ignored while an action queue is running.
          if (ActionManager.Instance.IsRunning) {
             return;
          }
 
          CloseWindow();
 
          // The event match type and level key are set before the tasks window opens, so that
          // window works with this event's levels.
          LevelLoadController.SetMatch3Type(Match2Type.Event);
          LevelLoadController.LevelKey = newYearEventItem.id;
          var window = UIMainController.Instance.GetWindow("TasksForLevel");
          window.OpenWindow();
          UIMainController.Instance.GetWindow<UIGameWindow>("GameUI").HideBottomElements();
       }
 
       public void SetProgress() {
          if (newYearEventItem) {
             int level = -1;
             if (int.TryParse(inputField.text, out level)) {
                // The input is 1-based and is stored 0-based, clamped to the range 0 to MaxLevel.
                // An input of 0 becomes 0 and is shown back as 1; an input above MaxLevel + 1
                // becomes MaxLevel.
                newYearEventItem.CurrentLevel = Mathf.Clamp(level - 1, 0, newYearEventItem.MaxLevel);
                inputField.text = (newYearEventItem.CurrentLevel + 1).ToString();
                RefreshWindow();
             }
          } else {
             DebugHelper.LogError("newYearEventItem == null", DebugLogType.Important);
          }
       }
       
       public void OpenInfoPopup() {
          var window = UIMainController.Instance.GetWindow("NewYearInfoPopup");
          window.OpenWindow();
       }
       
       protected void RefreshWindow() {
          cheatRoot.SetActive(ResourceManager.GetGeneralSettings().IsEnableCheats);
 
          if (newYearEventItem) {
             // The button is disabled once CurrentLevel reaches MaxLevel; its text shows the next
             // level, counted from 1.
             playButton.interactable = newYearEventItem.CurrentLevel < newYearEventItem.MaxLevel;
             playButtonText.text     = (newYearEventItem.CurrentLevel + 1).ToString();
             
             var linePart = newYearEventItem.GetPart<LineEventPart>();
             if (linePart == null) {
                return;
             }
 
             var rewardsList = linePart.Reward.ChildPacks;
             
             // Snowflakes and packs are paired by index, and any extras on either side are
             // skipped. A pack counts as received when its level is at or below CurrentLevel.
             for (int i = 0; i < snowflakes.Length && i < rewardsList.Count; i++) {
                
                var data = new UISnowflakeData
                {
                   productsPack = rewardsList[i],
                   isReceived = rewardsList[i].Level <= newYearEventItem.CurrentLevel,
                   placePrefab = placePrefab
                };
                
                snowflakes[i].SetData(data);
             }
          } else {
             DebugHelper.LogError("newYearEventItem == null", DebugLogType.Important);
          }
       }
    }
}
