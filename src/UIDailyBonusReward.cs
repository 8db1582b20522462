/*
 * Renders one day of the daily bonus strip from a DailyBonusRewardData. SetData first hides every
 * optional part and replaces any previously spawned reward object with a new instance of the
 * data's product. It then turns on only the parts for the day's state: completed days are dimmed
 * and show a check mark, the actual day gets particles, rays and its counter, and the next day
 * shows its own counter. SetData can be called again on the same element.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UIDailyBonusReward : MonoBehaviour
{
	[SerializeField]
	private TMP_Text _dayTitleActual;
	[SerializeField]
	private TMP_Text _dayTitleNotActual;
	[SerializeField]
	private TMP_Text _counterActual;
	[SerializeField]
	private TMP_Text _counterNext;
	[SerializeField]
	private GameObject _checkMark;
	[SerializeField]
	private GameObject _particles;
	[SerializeField]
	private GameObject _rays;
	[SerializeField]
	private Transform _rewardRoot;
	[SerializeField]
	private GameObject _actualDayBg;
	[SerializeField]
	private GameObject _notActualDayBg;

	private GameObject _rewardObject;

	private void DisableAll()
	{
		_dayTitleActual.gameObject.SetActive(false);
		_dayTitleNotActual.gameObject.SetActive(false);
		_checkMark.SetActive(false);
		_particles.SetActive(false);
		_rays.SetActive(false);
		_counterActual.gameObject.SetActive(false);
		_counterNext.gameObject.SetActive(false);
		_actualDayBg.SetActive(false);
		_notActualDayBg.SetActive(false);
	}

	public void SetData(DailyBonusRewardData data)
	{
		// This reset keeps parts turned on by an earlier state from staying visible in the new
		// one.
		DisableAll();
		
		string dayTitle =  Language.Get("day_key", "DailyRewards") + " " + data.Day;
			
		// Carriage returns are removed from the combined localized title.
		dayTitle = dayTitle.Replace("\r", "");
		// Only one reward instance is kept, so the old one is destroyed before the new one is
		// spawned.
		if (_rewardObject != null)
			Destroy(_rewardObject);
		var reward = Object.Instantiate(data.UIBaseProduct, _rewardRoot);
		_rewardObject = reward.gameObject;
		// The product's own label is hidden, and the state-specific counters below show the reward
		// text instead.
		reward.text.gameObject.SetActive(false);
		switch (data.RewardUiState)
		{
			case DailyBonusDayState.Completed:
				GetComponent<CanvasGroup>().alpha = 0.7f;
				_checkMark.SetActive(true);
				_dayTitleNotActual.gameObject.SetActive(true);
				_dayTitleNotActual.text = dayTitle;
				_notActualDayBg.SetActive(true);
				break;
			case DailyBonusDayState.Actual:
				GetComponent<CanvasGroup>().alpha = 1;
				_particles.SetActive(true);
				_rays.SetActive(true);
				_dayTitleActual.gameObject.SetActive(true);
				_counterActual.gameObject.SetActive(true);
				_counterActual.text = data.RewardUiText; ;
				_dayTitleActual.text = dayTitle;
				_actualDayBg.SetActive(true);
				break;

			case DailyBonusDayState.Next:
				GetComponent<CanvasGroup>().alpha = 1;
				_dayTitleNotActual.gameObject.SetActive(true);
				_counterNext.gameObject.SetActive(true);
				_counterNext.text = data.RewardUiText;; 
				_dayTitleNotActual.text = dayTitle;
				_notActualDayBg.SetActive(true);
				break;
		}
	}
}
