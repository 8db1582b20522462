/*
 * Two pieces of UI for the New Year event are defined here. The notification opens the event popup
 * when the event is fully available; otherwise it opens the start popup in the how-to state. The
 * start popup shows one set of GameObjects per state, using a dictionary built lazily from the
 * serialized list. It also initialises itself with the event registered under the key "NewYear".
 * Closing the popup resets it to the greetings state.
 */
using System.Collections.Generic;
using Assets.Scripts.Quests;
using UnityEngine;
using UnityEngine.UI;

namespace LineEvent.NewYearEvent {
    public class UINewYearNotification : UIEventNotification {
        public override void OnSelect() {
            if (m_Item.IsfullAvailable()) {
                m_Item.ShowPopup();
            } else {
                var window = UIMainController.Instance.GetWindow<UINewYearStartPopup>("NewYearStartPopup");
                window.SetDescription(UINewYearStartPopupStates.HowToStartPopup);
                window.OpenWindow();
            }
        }
    }

    [System.Serializable] public class UINewYearStartPopupState {
        [HideInInspector] public string                stateName;
        public                   UINewYearStartPopupStates state;
        public                   GameObject[]      gosEnableForState;
    }

    public class UINewYearStartPopup : UISpecialEventPopup {
        [SerializeField] private List<UINewYearStartPopupState> states = new List<UINewYearStartPopupState>();

        private Dictionary<UINewYearStartPopupStates, UINewYearStartPopupState> stateData =
           new Dictionary<UINewYearStartPopupStates, UINewYearStartPopupState>();

                 /// <summary>
                 /// Returns early once the inherited init flag is set; otherwise it fills the
                 /// dictionary and initialises with the "NewYear" special event when one is found.
                 /// </summary>
                 protected void Init() {
                    if(init)
                        return;
                    
                    foreach (var state1 in states) {
            // When a state appears more than once in the list, only its first entry is kept.
            if(!stateData.ContainsKey(state1.state))
                stateData.Add(state1.state, state1);
         }
         
         var specialEvent = MonoSingleton<GameController>.Instance.EventController.GetByKey("NewYear") as SpecialEventItem;
         if (specialEvent != null) 
         {
            Init(specialEvent);
         }
      }
      
      public override void OpenWindow() {
         Init();
         base.OpenWindow();
      }

      /// <summary>
      /// Keeps the hidden stateName equal to the enum name of each entry.
      /// </summary>
      protected void OnValidate() {
         foreach (var state in states) {
            if (state.stateName != state.state.ToString()) {
               state.stateName = state.state.ToString();
            }
         }
      }

      public override void CloseWindow() {
         base.CloseWindow();
         // Resets to the greetings state, so the next open shows greetings unless SetDescription
         // is called again first, as the notification does.
         SetDescription(UINewYearStartPopupStates.GreetingsPopup);
      }

      public void SetDescription(UINewYearStartPopupStates state) {
                 Init();
         
         // Enables the objects of the chosen state and disables those of every other state. A
         // GameObject listed under several states takes the value from the last state visited.
         foreach (var dataState in stateData) {
            foreach (var gameObject in dataState.Value.gosEnableForState) {
               gameObject.SetActive(dataState.Key == state);
            }
         }
      }

      /// <summary>
      /// The popup closes itself before the journal opens, and the journal opens only when a
      /// UIMainController instance exists.
      /// </summary>
      public void OpenJournal() {
         CloseWindow();
         if (UIMainController.HasInstance) {
            var gameWindow = UIMainController.Instance.GetWindow<UIGameWindow>("GameUI");
            gameWindow.OpenJournal();
         }
      }

      public void OpenNewYearPopup() {
         CloseWindow();
         if (UIMainController.HasInstance) {
            var newYearPopup = UIMainController.Instance.GetWindow<UINewYearPopup>("NewYearPopup");
            newYearPopup.OpenWindow();
         }
      }
   }
}
