/*
 * Steps a tutorial overlay through its stages. OnOpen stores the FUE window and shows stage 0, and
 * each stage toggles its elements and either shows or hides the window's text box.
 */
using System;
using UnityEngine;

public class UIFUEObject : MonoBehaviour {
    public FUEObjectStage[] stages;

    [Serializable]
    public class FUEObjectStage {
        public GameObject stageElements;
        public RectTransform textPanelPosition;

        public string localizationTextKey;

        public void Show(UIFUEObject fueObject) {
            stageElements.SetActive(true);

            if(textPanelPosition != null) {
                fueObject._fueWindow.ShowTextBox(localizationTextKey, textPanelPosition);
            } else {
                fueObject._fueWindow.HideTextBox();
            }
        }

        public void Hide() {
            stageElements.SetActive(false);
        }
    }

    protected UIGameFUEWindow _fueWindow;

    public virtual void OnOpen(UIGameFUEWindow fueWindow) {
        _fueWindow = fueWindow;
        SwitchStage(0);
    }

    public void SwitchStage(int stageIndex) {
        // Only the previous index is hidden, so stages must advance one at a time; jumping from 0
        // to 2 hides stage 1 and leaves stage 0 visible.
        if(stageIndex > 0) { 
            stages[stageIndex - 1].Hide();
        }

        stages[stageIndex].Show(this);
    }
}
