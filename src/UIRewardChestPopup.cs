/*
 * Popup that shows up to four chest rewards, plays an opening animation matched to how many are
 * shown, and grants them on collect. Rewards come from a custom pack given through SetData, or
 * else from the chest settings chosen by match-3 level. SetData must come before OpenWindow, and
 * CloseWindow clears the custom pack, so it lasts one opening. Rewards from a non-chest source are
 * granted even if the window closes uncollected.
 */
using Assets.Scripts.Core;
using Products;
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class UIRewardChestPopup : UIBaseWindow
{
	public Animator chestAnim;
	public TMP_Text[] rewardAmountText;
	public Transform[] rewardRoots;
	public GameObject OpenButton;
	public GameObject CollectButton;
	public TMP_Text CollectButtonText;
	public GameObject bgLockForHint;
	public GameObject openChestHint;
	public GameObject getRewardHint;
	private List<UIBaseProduct> uiRewards = new List<UIBaseProduct>();
	private BaseProductsPack _customRewards;
	private CurrencySource _currencySource;
	private bool _rewardCollected;
	private List<BaseProductsPack> rewards;
	public static event Action<string> OnCollectNativeRewardChest;

	/// <summary>
	/// Hints show while the player's match-3 level is at or below the configured limit.
	/// </summary>
	public static bool HintEnabled => GameController.Instance.GetMatch3Level(false, true) <= Constants.MAX_LEVEL_TO_HINT_CHEST;

	protected override void CreateWindow()
	{
		base.CreateWindow();
		// Source defaults to Chest until SetData replaces it.
		_currencySource = CurrencySource.Chest;
		ChestsRewardsSettings chestsRewardsSettings = ResourceManager.GetChestsRewardsSettings();
		if (chestsRewardsSettings != null)
		{
			rewards = chestsRewardsSettings.ProductsPack;
		}
	}

	public override void OpenWindow()
	{
		base.OpenWindow();
		_rewardCollected = false;
		ClearUIRewards();
		BaseProductsPack currentRewards = GetCurrentRewards();
		// Stops at four because rewardRoots and rewardAmountText are indexed by i. Products whose
		// source has no UI get no view, so uiRewards can hold fewer items than the pack. Each
		// entry is cast to Product.
		for (int i = 0; i < currentRewards.GetBaseProducts().Count; i++)
		{
			if (i >= 4)
			{
				break;
			}
			BaseProduct baseProduct = currentRewards.GetBaseProducts()[i];
			Product product = baseProduct as Product;
			UIBaseProduct uI = product.Source.GetUI();
			if ((bool)uI)
			{
				UIBaseProduct uIBaseProduct = UnityEngine.Object.Instantiate(uI, rewardRoots[i]);
				uIBaseProduct.Origin = baseProduct;
				uiRewards.Add(uIBaseProduct);
				rewardAmountText[i].text = product.Source.GetUIText(baseProduct.Count);
				uIBaseProduct.text.gameObject.SetActive(false);
			}
		}
		OpenButton.SetActive(true);
		CollectButton.SetActive(false);
		bgLockForHint.SetActive(HintEnabled);
		openChestHint.SetActive(HintEnabled);
	}

	public void SetData(BaseProductsPack rewards, CurrencySource currSource)
	{
		_customRewards = rewards;
		_currencySource = currSource;
	}

	/// <summary>
	/// While hints are active, escape is ignored so the player has to follow the hint.
	/// </summary>
	public override void TryCloseWindowByEscapeButton()
	{
		if (!HintEnabled)
		{
			CloseWindow();
		}
	}

	public override void CloseWindow()
	{
		// A chest source only refreshes the game UI button; another source grants rewards here if
		// they were not collected yet.
		base.CloseWindow();
		if (_currencySource == CurrencySource.Chest)
		{
			UIGameWindow window = UIMainController.Instance.GetWindow<UIGameWindow>("GameUI");
			window.UpdateRewardChestButton();
		}
		else if (!_rewardCollected)
		{
			ReceiveRewards();
		}
		_customRewards = null;
		_rewardCollected = false;
	}

	public void OnOpenClick()
	{
		OpenButton.SetActive(false);
		openChestHint.SetActive(false);
		// Chooses the animation by the number of shown views; zero falls to the default four-card
		// trigger.
		switch (uiRewards.Count)
		{
		case 1:
			chestAnim.SetTrigger("1kard");
			break;
		case 2:
			chestAnim.SetTrigger("2kard");
			break;
		case 3:
			chestAnim.SetTrigger("3kard");
			break;
		default:
			chestAnim.SetTrigger("4kard");
			break;
		}
		CollectButton.SetActive(true);
	}

	public void OnCollectClick()
	{
		bgLockForHint.SetActive(false);
		getRewardHint.SetActive(false);
		openChestHint.SetActive(false);
		// If the chest has stopped being available, the window closes without granting anything.
		if (_currencySource == CurrencySource.Chest && !GameController.Instance.IsChestAvailable)
		{
			CloseWindow();
			return;
		}
		ReceiveRewards();
		if (_currencySource == CurrencySource.Chest)
		{
			// Records how many level steps have passed: with a step of 10, level 47 stores 4.
			StorageController.Instance.Progress.RewardChestTaked = GameController.Instance.GetMatch3Level(false, false) / Constants.REWARD_CHEST_LEVEL_STEP;
			UIGameWindow window = UIMainController.Instance.GetWindow<UIGameWindow>("GameUI");
			window.UpdateRewardChestButton();
			window.RefreshChestButton();
			EventHelper.SafeCall(UIRewardChestPopup.OnCollectNativeRewardChest, "OnCollectChest");
		}
		CloseWindow();
	}

	private void ReceiveRewards()
	{
		RewardDisplayer window = UIMainController.Instance.GetWindow<RewardDisplayer>("RewardDisplayer");
		List<BaseProduct> baseProducts = GetCurrentRewards().GetBaseProducts();
		window.QueueRewardsList(baseProducts);
		foreach (BaseProduct item in baseProducts)
		{
			Product obj = item as Product;
			obj.Source.DoAction(obj.Count);
		}
		_rewardCollected = true;
	}

	public BaseProductsPack GetCurrentRewards()
	{
		// A custom pack, when set, takes precedence over the level-based choice.
		if ((bool)_customRewards)
		{
			return _customRewards;
		}
		// The level above the minimum picks a pack in steps of ten, wrapping over the list. Level
		// 35 with a minimum of 15 gives 20 / 10 = 2, so a 3-pack list uses index 2 and a 2-pack
		// list uses 0. Levels below the minimum are clamped to 0.
		int num = Mathf.Max(0, (GameController.Instance.GetMatch3Level(false, false) - GameController.Instance.ChestsRewardsSettings.MinChestLevel) / 10);
		num %= rewards.Count;
		return rewards[num];
	}

	/// <summary>
	/// Destroys the reward views spawned by the previous opening so they don't pile up.
	/// </summary>
	private void ClearUIRewards()
	{
		if (uiRewards.Count != 0)
		{
			for (int i = 0; i < uiRewards.Count; i++)
			{
				UIBaseProduct uIBaseProduct = uiRewards[i];
				UnityEngine.Object.Destroy(uIBaseProduct.gameObject);
			}
			uiRewards.Clear();
		}
	}
}
