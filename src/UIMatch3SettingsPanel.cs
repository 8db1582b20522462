/*
 * Match-3 settings panel that mirrors and switches the sound and music state, and handles the
 * close button. A close click starts a coroutine that locks input, waits until the session can
 * finish, hides the field and pauses the session. It then opens the quit window filled with the
 * current main tasks. The isPaused flag keeps a second click from starting another run.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Match3Engine;

public class UIMatch3SettingsPanel : MonoBehaviour
{
	#region Inspector fields
	public Toggle MuteSoundButton;
	public Toggle MuteMusicButton;

	bool isPaused;
	UIQuitMatch3Window window;
	#endregion

	#region Methods
	private void OnEnable()
	{
		// Without an audio manager, the toggles keep their current state.
		if (!MonoSingleton<AudioManager>.HasInstance)
			return;
		MuteSoundButton.isOn = MonoSingleton<AudioManager>.Instance.IsSoundOn();
		MuteMusicButton.isOn = MonoSingleton<AudioManager>.Instance.IsMusicOn();
	}
	public void OnButtonCloseMatch3Click()
	{
		if (!isPaused)
		{
			isPaused = true;
			StartCoroutine(Pause());
		}
	}

	private IEnumerator Pause()
    {

		ControlAssistant.LockInput();

		yield return StartCoroutine(Utils.WaitFor(() => SessionAssistant.Instance.CanIFinish(), 0.5f));
		
		// If the level is already complete, no quit window opens.
		if (SessionAssistant.logic.IsComplete)
			yield break;
		
		yield return StartCoroutine(FieldCamera.Instance.HideFieldRoutine());
		
		SessionAssistant.Instance.PauseSession();

		window = UIMainController.Instance.GetWindow<UIQuitMatch3Window>("QuitMatch3PopUp");
		
		var collectionLogic = SessionAssistant.logic;
		if (collectionLogic != null)
        {
			// Clear old tasks.
			foreach (Transform task in window.taskItemsContainer)
			{
				Destroy(task.gameObject);
			}

			window.SetData(collectionLogic.GetMainTaskList());
        }
        window.OpenWindow();
	    isPaused = false;
    }

	public void OnButtonMuteEffectAudioClick(bool value)
	{
		// Each toggle sends the same value to both audio systems.
		MonoSingleton<AudioManager>.Instance.SwitchSound(value);
		AudioAssistant.SwitchSound(value);
    }	
	
	public void OnButtonMuteMusicClick(bool value)
	{
		MonoSingleton<AudioManager>.Instance.SwitchMusic(value);
		AudioAssistant.SwitchMusic(value);
	}
	#endregion  
}
