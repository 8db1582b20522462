/*
 * Button that finishes the current level on press. It exists only when cheats are enabled in the
 * general settings.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Match3Engine
{
    public class LevelCompleter : MonoBehaviour
    {
        private Button _button;

        private void Awake()
        {
            _button = GetComponent<Button>();
            // With cheats off, the object deactivates itself at start.
            if (!ResourceManager.GetGeneralSettings().IsEnableCheats)
            {
                gameObject.SetActive(false);
            }
        }

        private void OnEnable()
        {
            // Re-enabled each time the object is activated, after a press has turned it off.
            _button.interactable = true;
        }

        public void SetLevelComplete()
        {
            SessionAssistant.logic.SetComplete();
            _button.interactable = false;
        }
    }
}
