/*
 * Drives the in-game level HUD: level number, moves or time left, goal text, collect-goal slots
 * and an animated character. Start chooses currentCharacterNum and activates only that character.
 * OnEnable switches between tournament and normal layout each time the panel is enabled. Collect
 * slots are created from CollectSlotTemplate by AddSlot and kept in _slots keyed by chip id, which
 * GetSlot, HideCollectSlots and ResetAll read.
 */
using Assets.Scripts.Quests;
using Assets.Scripts.Utilities;
using DG.Tweening;
using Match3Engine;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UILevelProgressPanel : MonoBehaviour
{
	/// <summary>
	/// Per-character setup: SoundDelay is the delay passed to AudioAssistant.ShotWithDelay, and
	/// SoundDisabled skips that sound in PlayCharacterAction.
	/// </summary>
	[System.Serializable]
	public class Character
	{
		public SpineCharacterAnimator Animator;
		public bool SoundDisabled;
		public float SoundDelay;
		public GameObject characterGO;
	}

	public RectTransform BasePanel;
	public TMP_Text LevelNumLabel;
	public TMP_Text LevelNumLabel_Tournament;
	public TMP_Text MovesCountLabel;
	public TMP_Text TimeLeftLabel;
	public TMP_Text GoalsTextLabel;
	public RectTransform MovesCountRect;
	public RectTransform TournamentScorePanelRect;
	public RectTransform TournamentScoreCountRect;
	public GameObject LevelNumObject, LevelNumObject_Tournament;
	[SerializeField]
	private GameObject _splashOnAddMoves;
	[SerializeField]
	private ParticleSystem _partSysSplashOnAddMoves;
	public GameObject TournamentScoreDisplayer;
	public Transform CollectSlotsContainer;
	public GameObject CollectSlotTemplate;
	public Character[] Characters;
	public int currentCharacterNum;

	public float PanelExpandForTournament = -60;
	public float TournamentScale = 0.93f;

	/// <summary>
	/// Keyed by chip id; AddSlot uses Dictionary.Add, so adding the same id twice throws.
	/// </summary>
	private Dictionary<int, UICollectTaskInfo> _slots = new Dictionary<int, UICollectTaskInfo>();


	private void Start()
    {
		if (MonoSingleton<QuestSystem>.HasInstance)
		{
			QuestSystem questSystem = MonoSingleton<QuestSystem>.Instance;
			Quest q = questSystem.GetQuestByName("L1Q10OpenNextExpansion");
			// Character 1 is used until the quest is complete, and also when the quest is not
			// found; after completion any index from 0 to Characters.Length - 1 can be picked.
			// Without a QuestSystem the serialized value stays.
			if (q != null)
                currentCharacterNum = q.Status != Quest.State.Complete ? 1 : Random.Range(0, Characters.Length);
            else
                currentCharacterNum = 1;
		}
        foreach (Character c in Characters) c.characterGO.SetActive(false);
        InitActiveCharacter();
    }

	void OnEnable()
	{
		Transform currentPanel = transform.GetChild(0);
		if (MonoSingleton<GameController>.HasInstance && MonoSingleton<GameController>.Instance.TournamentsActive)
		{
			// A negative offsetMin lowers the panel's bottom edge; e.g. -60 stretches it 60 units
			// down, while the first child is shrunk to TournamentScale.
			BasePanel.offsetMin = new Vector2(0, PanelExpandForTournament);
			currentPanel.transform.localScale = Vector3.one * TournamentScale;

			LevelNumObject.gameObject.SetActive(false);
			LevelNumObject_Tournament.gameObject.SetActive(true);

			TournamentScoreDisplayer.SetActive(true);

		}
		else
		{
			BasePanel.offsetMin = Vector2.zero;
			currentPanel.transform.localScale = Vector3.one;

			LevelNumObject.gameObject.SetActive(transform != null);
			LevelNumObject_Tournament.gameObject.SetActive(false);

			TournamentScoreDisplayer.SetActive(false);
		}
	}

	public void Show()
	{
		if (!isActiveAndEnabled)
		{
			gameObject.SetActive(true);
		}
	}

	public void Hide()
	{
		if (isActiveAndEnabled)
		{
			gameObject.SetActive(false);
		}
	}


	public void HideCollectSlots()
	{
		foreach (KeyValuePair<int, UICollectTaskInfo> kv in _slots)
		{
			kv.Value.gameObject.SetActive(false);
		}
	}

	public void SetLevelNum(int levelNum)
	{
		LevelNumLabel.text = LevelLoadController.GetCurrentLevelNum(levelNum).ToString();
		LevelNumLabel_Tournament.text = LevelLoadController.GetCurrentLevelNum(levelNum).ToString();
	}

	public void SetMovesCount(int count)
	{
		MovesCountLabel.text = Mathf.Max(count, 0).ToString();
	}

	public void SetGoalsText(string TextKey)
	{
		GoalsTextLabel.text = Language.Get(TextKey, "Common");
	}

	public void SetTimeLeft(float time)
	{
		TimeLeftLabel.text = ToTimerFormat(Mathf.Max(0, time));
	}

	private string ToTimerFormat(float t)
	{
		string str = string.Empty;
		// E.g. t = 125.7 gives minutes 2 and seconds 5, formatted as 02:05; minutes are padded to
		// two digits but never cut.
		int minutes = Mathf.FloorToInt(t / 60);
		int seconds = Mathf.FloorToInt(t - (float)(60 * minutes));
		str += minutes;
		if (str.Length < 2)
		{
			str = "0" + str;
		}
		str += ":";
		if (seconds.ToString().Length < 2)
		{
			str += "0";
		}
		str += seconds;
		return str;
	}

	public void SetTimeLimitMode(bool enabled)
	{
		MovesCountLabel.transform.parent.gameObject.SetActive(!enabled);
		TimeLeftLabel.transform.parent.gameObject.SetActive(enabled);
	}

	public void ResetAll()
	{
		foreach (KeyValuePair<int, UICollectTaskInfo> kv in _slots)
		{
			// Tweens on the slot transform are killed before it is destroyed, so none keep running
			// on a destroyed object.
			DOTween.Kill(kv.Value.transform);
			Destroy(kv.Value.gameObject);
		}
		_slots.Clear();
	}

	public void PlayCharacterAction()
	{
		var character = Characters[currentCharacterNum];
		character.Animator.PlayActionAnimation();
		if (!character.SoundDisabled)
		{
			// The sound is looked up in Constants.BlastCharacterAnimSounds by the same index, so
			// that array needs an entry for each character index.
			AudioAssistant.ShotWithDelay(Constants.BlastCharacterAnimSounds[currentCharacterNum], character.SoundDelay);
		}
	}

	public void PlaySplashOnAddMoves()
    {
        if (!_splashOnAddMoves.activeSelf)
        {
            _splashOnAddMoves.SetActive(true);
        }
        else
        {
            // Turning it off and on again re-enables the splash from scratch when it is already
            // showing.
            _splashOnAddMoves.SetActive(false);
            _splashOnAddMoves.SetActive(true);
        }

        // After one particle duration the splash is hidden; if either object is gone or the splash
        // is already hidden, a warning is logged instead.
        this.After(_partSysSplashOnAddMoves.main.duration, () => {
            if (_partSysSplashOnAddMoves != null && _splashOnAddMoves != null && _splashOnAddMoves.activeSelf) {
                _splashOnAddMoves.SetActive(false);
            }
            else {
                Debug.LogWarningFormat("<Something went wrong>\nPartSysSplashOnAddMoves: {0}\nSplashOnAddMoves: {1}", _partSysSplashOnAddMoves, _splashOnAddMoves);
            }
        });
    }

	public UICollectTaskInfo AddSlot(int chipId)
	{
		GameObject go = Object.Instantiate(CollectSlotTemplate, CollectSlotsContainer, false);
		var _c = go.GetComponent<UICollectTaskInfo>();
		_c.SetIcon(chipId);
		_slots.Add(chipId, _c);
		return _c;
	}

	public UICollectTaskInfo GetSlot(int id)
	{
		UICollectTaskInfo _c = null;
		// Returns null both for an empty dictionary and for an id with no slot.
		if (_slots.Count > 0)
		{
			if (_slots.TryGetValue(id, out _c))
			{
				return _c;
			}
		}
		return null;
	}

	public void ToggleActiveCharacter()
	{
		var character = Characters[currentCharacterNum];
		character.characterGO.SetActive(!character.characterGO.activeSelf);
	}

	private void InitActiveCharacter()
	{
		var character = Characters[currentCharacterNum];
		character.characterGO.SetActive(true);
	}
}
