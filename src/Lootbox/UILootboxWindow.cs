/*
 * Drives the lootbox window, which has a market panel of packs for sale and an inventory panel
 * holding one big lootbox to open. SetData must run before OpenWindow, which reads the state to
 * pick the starting panel. ShowInventory and ShowMarket slide the two panels with DOTween tweens
 * looked up by id, and they record activeWindow. Opening a box rolls rewards into
 * selectedProducts, applies them and takes one lootbox off the count; AcceptGiftsButton clears
 * them, and OnCompliteAnimationAcceptGifts then spawns the next box or closes. Purchases go out
 * through OnClickBuyButtonEvent and come back through a result callback, while UpdateButtonsState
 * sets most button visibility from the lootbox count and the big box's opened flag.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.Core;
using DG.Tweening;
using RanchoBlastAnalytics;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Lootbox
{
	public class UILootboxWindow : UIBaseWindow
	{
		/// <summary>
		/// Raised by BuyButtonPressed with the chosen product and a callback that the handler calls
		/// with the transaction result; only Authorized leads on to OnBuySuccsess.
		/// </summary>
		public UnityAction<IAPProduct, UnityAction<IAPProduct, TXN_RESULT>> OnClickBuyButtonEvent;
		public UnityAction<LootboxType> OnClickOpenLootboxButtonEvent;
		
		[Header("Lootboxes total")]
		[SerializeField] RectTransform thisRect;
		[SerializeField] RectTransform inventoryRect;
		[SerializeField] RectTransform marketRect;
		
		/// <summary>
		/// Off-screen targets for the market and inventory panels; CalculateHidePoints gives them
		/// their vertical offsets once.
		/// </summary>
		[SerializeField] RectTransform hideMarketPoint;
		[SerializeField] RectTransform hideInventoryPoint;
		
		[Header("Lootboxes HUD")]
		[SerializeField] GameObject currencyLootboxes;
		[SerializeField] Transform flyTargetLootboxes;
		[SerializeField] TextMeshProUGUI countText;
		[SerializeField] GameObject flyLootboxImageRoot;

		[Header("Loot market")]
		[SerializeField] GameObject smallLootbox;
		[SerializeField] Button marketSwitchToInventory;
		[SerializeField] RectTransform spawnContainer;
		/// <summary>
		/// Market elements currently shown; SpawnLootboxes unsubscribes and destroys all of them
		/// before it rebuilds the list.
		/// </summary>
		[SerializeField] List<UILootboxElement> lootboxesUIList = new List<UILootboxElement>();

		[Header("Loot inventory")]
		[SerializeField] GameObject bigLootbox;
		[SerializeField] RectTransform spawnContainerInventory;
		[SerializeField] Button inventoryButtonOpen;
		[SerializeField] Button inventoryButtonAccept;

		[Header("Lootbox testing")]
		[SerializeField] bool isTesting;
		[SerializeField] LootboxControllerState forceToState;

		/// <summary>
		/// Caps the draws in SetRewardsFromLootbox, so a pool with fewer distinct packs than
		/// itemsCount ends the loop instead of spinning on.
		/// </summary>
		private const int MaxCycle = 1000;
		
		/// <summary>
		/// Rewards of the current opening; SetRewardsFromLootbox fills it and OpenLootboxButton,
		/// AcceptGiftsButton and CloseButtonPressed read it.
		/// </summary>
		List<ProductData> selectedProducts = new List<ProductData>();
		LootboxWindowData currentData;
		
		bool isHidePointsCalculated;
		
		/// <summary>
		/// Null while the window is closed, so the first ShowInventory or ShowMarket after opening
		/// passes its activeWindow check.
		/// </summary>
		private LootboxActiveWindow? activeWindow;
		
		private RewardDisplayer _rewardDisplayer;
		/// <summary>
		/// Looked up by name on first use and cached afterwards.
		/// </summary>
		private RewardDisplayer RewardDisplayer => _rewardDisplayer ?? (_rewardDisplayer = UIMainController.Instance.GetWindow<RewardDisplayer>("RewardDisplayer"));
		
		/// <summary>
		/// The single big lootbox in the inventory panel; SpawnBigLootbox replaces it and
		/// OnCompliteAnimationAcceptGifts destroys it.
		/// </summary>
		UIBigLootbox bigLootboxItem;

		/// <summary>
		/// Must run before OpenWindow, since OpenWindow and both Show methods read
		/// currentData.state.
		/// </summary>
		public void SetData(LootboxWindowData data)
		{
			currentData = data;

			if (isTesting)
			{
				currentData.state = forceToState;
			}
		}

		/// <summary>
		/// Builds one market element per key of availableSalePacks and wires each element's buy
		/// event to BuyButtonPressed.
		/// </summary>
		void SpawnLootboxes()
		{
			if (lootboxesUIList.Count > 0)
			{
				lootboxesUIList.ForEach(x =>
				{
					x.onBuyButtonPressed -= BuyButtonPressed;
					Destroy(x.gameObject);
				});
				lootboxesUIList.Clear();
			}

			List<Products.ProductsPack> lootboxDataList = new List<Products.ProductsPack>(currentData.availableSalePacks.Keys);
			lootboxDataList.ForEach(lootboxData =>
			{
				// The element is instantiated before the product lookup, so a pack with no
				// matching IAP product destroys its instance at once, since it is not
				// tracked in lootboxesUIList and would be missed by the cleanup above.
				var newGo = Instantiate(smallLootbox, spawnContainer)
					.GetComponent<UILootboxElement>();
				
				// Each pack's Id is resolved to a store product; a pack with no product is not
				// shown.
				IAPProduct iapProduct = MonoSingleton<IapController>.Instance.ProductsStorage.GetItemByProductKey(currentData.availableSalePacks[lootboxData].Id);
				if (iapProduct == null)
				{
					Destroy(newGo.gameObject);
					return;
				}
				
				lootboxesUIList.Add(newGo);

				newGo.ProductData = lootboxData;
				newGo.IAPProduct = iapProduct;
				newGo.onBuyButtonPressed += BuyButtonPressed;
			});
		}

		/// <summary>
		/// The game HUD is hidden only after the Disable state check, so an early return leaves
		/// it shown.
		/// </summary>
		public override void OpenWindow()
		{
			if (currentData.state == LootboxControllerState.Disable)
			{
				Debug.LogError("Lootboxes state is disable");
				return;
			}
			
			UIMainController.Instance.GetWindow<UIGameWindow>("GameUI").HideHUD();
			
			// Hide points come from thisRect's height at the first successful open and are not
			// computed again later.
			if (!isHidePointsCalculated)
			{
				CalculateHidePoints();
			}

			switch (currentData.state)
			{
				// The inventory-only state starts on the inventory; the combined state starts on
				// the market and rebuilds its elements. Neither start is animated.
				case LootboxControllerState.EnableInventory:
					ShowInventory(false);
					break;
				
				case LootboxControllerState.EnableInventoryMarket:
					ShowMarket(false);
					SpawnLootboxes();
					break;
				
				default:
					Debug.LogErrorFormat("Unknown status: {0}", currentData.state);
					break;
			}

			UpdateButtonsState();
			UpdateLootboxCounter();
			base.OpenWindow();
		}

		public override void CloseWindow()
		{
			UIMainController.Instance.GetWindow<UIGameWindow>("GameUI").ShowHUD();
			base.CloseWindow();
		}

		void CalculateHidePoints()
		{
			// Example: for a window 1920 high, the inventory hide point gets vertical offsets of
			// +1920 (one height above) and the market hide point gets -1920 (one height below).
			hideInventoryPoint.offsetMin = new Vector2(hideInventoryPoint.offsetMin.x, thisRect.rect.height);
			hideInventoryPoint.offsetMax = new Vector2(hideInventoryPoint.offsetMax.x, thisRect.rect.height);
			
			hideMarketPoint.offsetMin = new Vector2(hideMarketPoint.offsetMin.x, -thisRect.rect.height);
			hideMarketPoint.offsetMax = new Vector2(hideMarketPoint.offsetMax.x, -thisRect.rect.height);
			
			isHidePointsCalculated = true;
		}

		/// <summary>
		/// Switches to the inventory only when it is not already in front and the state allows it;
		/// the analytics event at the end is sent on every call, even when no switch happens.
		/// </summary>
		public void ShowInventory(bool isNeedAnimation = true)
		{
			if (activeWindow != LootboxActiveWindow.Inventory 
			    && (currentData.state == LootboxControllerState.EnableInventory
			        || currentData.state == LootboxControllerState.EnableInventoryMarket))
			{
				// Both panels are activated first so the tweens on each of them can play.
				if (!inventoryRect.gameObject.activeInHierarchy)
				{
					inventoryRect.gameObject.SetActive(true);
				}

				if (!marketRect.gameObject.activeInHierarchy)
				{
					marketRect.gameObject.SetActive(true);
				}

				if (isNeedAnimation)
				{
					// Restarts, including their delays, the tweens with ids hide and show that
					// target each panel's GameObject.
					DOTween.Restart(marketRect.gameObject, "hide", true);
					DOTween.Restart(inventoryRect.gameObject, "show", true);
				}
				else
				{
					// Without animation the market snaps to its hide point and is deactivated,
					// which leaves only the inventory visible.
					marketRect.position = hideMarketPoint.position;
					inventoryRect.anchoredPosition = Vector2.zero;
					marketRect.gameObject.SetActive(false);
				}
				
				// A fresh big lootbox is spawned on each switch; the callback refreshes the
				// buttons once the box is shown, which comes after the 0.3 second delay when
				// animating.
				SpawnBigLootbox(isNeedAnimation, () => UpdateButtonsState());
				activeWindow = LootboxActiveWindow.Inventory;
			}

			if (MonoSingleton<RanchoBlastAnalyticsController>.Instance)
			{
				MonoSingleton<RanchoBlastAnalyticsController>.Instance.TrackLootBox(2, 0, null, 0, 0);
			}
		}

		/// <summary>
		/// Only the combined inventory-and-market state has a market; unlike ShowInventory, this
		/// sends no analytics and spawns nothing.
		/// </summary>
		public void ShowMarket(bool animation = true)
		{
			if (activeWindow != LootboxActiveWindow.Market 
			    && currentData.state == LootboxControllerState.EnableInventoryMarket)
			{
				if (!inventoryRect.gameObject.activeInHierarchy)
				{
					inventoryRect.gameObject.SetActive(true);
				}

				if (!marketRect.gameObject.activeInHierarchy)
				{
					marketRect.gameObject.SetActive(true);
				}
				
				if (animation)
				{
					DOTween.Restart(marketRect.gameObject, "show", true);
					DOTween.Restart(inventoryRect.gameObject, "hide", true);
				}
				else
				{
					// The inventory is hidden and parked at its hide point while the market snaps
					// into place.
					inventoryRect.gameObject.SetActive(false);
					inventoryRect.position = hideInventoryPoint.position;
					marketRect.anchoredPosition = Vector2.zero;
				}

				activeWindow = LootboxActiveWindow.Market;
			}
		}

		public void ShowLootboxInfo()
		{
			if (MonoSingleton<RanchoBlastAnalyticsController>.Instance)
			{
				MonoSingleton<RanchoBlastAnalyticsController>.Instance.TrackLootBox(8, 0, null, 0, 0);
			}
			UIMainController.Instance.GetWindow<UILootboxInfoPopup>("LootboxInfoPopup").OpenPopup();
		}

		/// <summary>
		/// Destroys the reward icon textures. From the inventory in the combined state it goes back
		/// to the market instead of closing; otherwise it clears activeWindow and closes.
		/// </summary>
		public void CloseButtonPressed()
		{
			if (selectedProducts.Count > 0)
			{
				DestroyIcons(selectedProducts);
			}
			if (activeWindow == LootboxActiveWindow.Inventory && currentData.state == LootboxControllerState.EnableInventoryMarket)
			{
				ShowMarket();
				return;
			}
			activeWindow = null;
			CloseWindow();
		}

		private void BlockRaycast(float seconds)
		{
			StartCoroutine(BlockRaycastRoutine(seconds));
		}
		
		/// <summary>
		/// Raycast blocking stays on for the given seconds and is then turned off.
		/// </summary>
		IEnumerator BlockRaycastRoutine(float seconds)
		{
			SetActiveBlockRayCast(true);
			yield return new WaitForSeconds(seconds);
			SetActiveBlockRayCast(false);
		}

		/// <summary>
		/// Opens the big lootbox only when at least one lootbox is owned and the box exists and is
		/// not opened yet; the analytics call at the end is sent in every case.
		/// </summary>
		public void OpenLootboxButton()
		{
			// Stays 1 unless a reward is a duplicate, in which case it becomes 2 and is passed to
			// analytics.
			int haveDuplicate = 1;
			if (MonoSingleton<GameController>.Instance.GetAllLootboxCount() > 0)
			{
				if (bigLootboxItem != null)
				{
					if (!bigLootboxItem.isOpened)
					{
						if (!currentData.isUseCheats)
						{
							// In cheat mode a fixed pack list is used instead of a weighted roll.
							SetRewardsFromLootbox(LootboxType.Default);
						}
						else
						{
							SetRewardsFromLootbox(currentData.cheatsProductsPack);
						}

						bigLootboxItem.Open(selectedProducts);

						selectedProducts.ForEach(x =>
						{
							// A new reward is applied through Use, and a Mill booster also sets
							// its hint flag first; a duplicate pays its compensation in coins
							// instead.
							if (x.isDuplicated == false)
							{
								if (x.product.Source is Products.BoosterSource boosterSOSM &&
								    boosterSOSM.BoosterType == BoosterType.Mill)
								{
									StorageController.SetHintBooster(boosterSOSM.BoosterType, true);
								}
								
								x.product.Use();
							}
							else
							{
								MonoSingleton<GameController>.Instance.AddRewardCoins(x.compensation,
									CurrencySource.Lootbox);
								haveDuplicate = 2;
							}
						});

						UpdateButtonsState();
						// One Default lootbox is removed from the count, the counter is refreshed
						// and input is blocked for 2.5 seconds.
						MonoSingleton<GameController>.Instance.AddLootbox(-1, LootboxType.Default);
						UpdateLootboxCounter();
						BlockRaycast(2.5f);
					}
				}
				else
				{
					Debug.LogError("Something went wrong with lootbox opening");
				}
			}

			if (MonoSingleton<RanchoBlastAnalyticsController>.Instance)
			{
				MonoSingleton<RanchoBlastAnalyticsController>.Instance.TrackLootBox(7, 0, selectedProducts, 0, haveDuplicate);
			}
		}
		
		/// <summary>
		/// Acts only when the box is opened and holds rewards: icon textures are destroyed, rewards
		/// cleared, cards hidden and the Accept button hidden. With no box, the buttons are
		/// refreshed instead.
		/// </summary>
		public void AcceptGiftsButton()
		{
			if (bigLootboxItem != null)
			{
				if (bigLootboxItem.isOpened)
				{
					if(selectedProducts.Count > 0)
					{
						DestroyIcons(selectedProducts);
						selectedProducts.Clear();
						bigLootboxItem.HideCards();
						inventoryButtonAccept.gameObject.SetActive(false);
					}
				}
			}
			else
			{
				UpdateButtonsState();
				Debug.LogWarning("Something went wrong with buttons");
			}
		}

		/// <summary>
		/// Expects bigLootboxItem to exist. With lootboxes left a new box appears with no delay;
		/// otherwise CloseButtonPressed runs, which returns to the market in the combined state or
		/// closes the window.
		/// </summary>
		public void OnCompliteAnimationAcceptGifts()
		{
			Destroy(bigLootboxItem.gameObject);
		
			if (MonoSingleton<GameController>.Instance.GetAllLootboxCount() > 0)
			{
				SpawnBigLootbox(false);
			}
			else
			{
				CloseButtonPressed();
				UpdateButtonsState();
			}
		}

		/// <summary>
		/// With no lootboxes the market's switch button is disabled and both inventory buttons are
		/// hidden; with lootboxes, an opened box shows Accept, an unopened box shows Open, and no
		/// box shows neither.
		/// </summary>
		void UpdateButtonsState()
		{
			if (MonoSingleton<GameController>.Instance.GetAllLootboxCount() > 0)
			{
				marketSwitchToInventory.interactable = true;
				
				if (bigLootboxItem != null)
				{
					if (bigLootboxItem.isOpened)
					{
						inventoryButtonAccept.gameObject.SetActive(true);
						inventoryButtonOpen.gameObject.SetActive(false);
					}
					else
					{
						inventoryButtonAccept.gameObject.SetActive(false);
						inventoryButtonOpen.gameObject.SetActive(true);
					}
				}
				else
				{
					inventoryButtonAccept.gameObject.SetActive(false);
					inventoryButtonOpen.gameObject.SetActive(false);
				}
			}
			else
			{
				marketSwitchToInventory.interactable = false;
				inventoryButtonAccept.gameObject.SetActive(false);
				inventoryButtonOpen.gameObject.SetActive(false);
			}
		}

		/// <summary>
		/// Does nothing, and skips onComplite, when no lootboxes are owned; otherwise it replaces
		/// any existing box.
		/// </summary>
		public void SpawnBigLootbox(bool isNeedDelay, Action onComplite = null)
		{
			if (MonoSingleton<GameController>.Instance.GetAllLootboxCount() > 0)
			{
				if (bigLootboxItem != null)
				{
					Destroy(bigLootboxItem.gameObject);
				}

				bigLootboxItem = Instantiate(bigLootbox, spawnContainerInventory)
					.GetComponent<UIBigLootbox>();
				UpdateButtonsState();

				// Coroutines need an active GameObject, so when the window is inactive the delay
				// is skipped and the callback runs at once.
				if (gameObject.activeInHierarchy)
				{
					if (isNeedDelay)
					{
						StartCoroutine(SpawnBigLootboxRoutine(onComplite));
					}
					else
					{
						onComplite?.Invoke();
					}
				}
				else
				{
					onComplite?.Invoke();
				}
			}
		}

		/// <summary>
		/// Hides the Open button and the new box for 0.3 seconds, then shows the box and runs the
		/// callback, which can restore the buttons.
		/// </summary>
		IEnumerator SpawnBigLootboxRoutine(Action onComplite)
		{
			inventoryButtonOpen.gameObject.SetActive(false);
			bigLootboxItem.gameObject.SetActive(false);
			yield return new WaitForSeconds(0.3f);
			bigLootboxItem.gameObject.SetActive(true);
			onComplite?.Invoke();
		}

		void UpdateLootboxCounter()
		{
			countText.text = MonoSingleton<GameController>.Instance.GetAllLootboxCount().ToString();
		}

		void BuyButtonPressed(UILootboxElement lootboxElement)
		{
			int lootBoxIndex;
			// A SourceId that is not an integer gives index 0 for analytics.
			lootBoxIndex = int.TryParse(lootboxElement.ProductData.SourceId, out lootBoxIndex) ? lootBoxIndex : 0;
			
			if (MonoSingleton<RanchoBlastAnalyticsController>.Instance)
			{
					MonoSingleton<RanchoBlastAnalyticsController>.Instance.TrackLootBox(lootBoxIndex, 0, null, 0, 0);
			}
			
			// The handler answers with a TXN_RESULT; Canceled and Error are only tracked, and any
			// other result does nothing.
			EventHelper.SafeCall(OnClickBuyButtonEvent, lootboxElement.IAPProduct, (product, result) =>
			{
				switch (result)
				{
					case TXN_RESULT.Authorized:
						OnBuySuccsess(lootboxElement);
						break;
					case TXN_RESULT.Canceled:
						if (MonoSingleton<RanchoBlastAnalyticsController>.Instance)
						{
							MonoSingleton<RanchoBlastAnalyticsController>.Instance.TrackLootBox(0, 0, null, 4, 0);
						}

						break;
					case TXN_RESULT.Error:
						if (MonoSingleton<RanchoBlastAnalyticsController>.Instance)
						{
							MonoSingleton<RanchoBlastAnalyticsController>.Instance.TrackLootBox(0, 0, null, 2, 0);
						}

						break;
				}
				
			});
		}

		/// <summary>
		/// A copy of the fly image shrinks to scale 0.3 over 1.5 seconds while RewardDisplayer
		/// moves it from the element to the HUD target; the counter and buttons refresh only when
		/// it arrives.
		/// </summary>
		void OnBuySuccsess(UILootboxElement lootboxElement)
		{
			GameObject lootboxFly = Instantiate(flyLootboxImageRoot, transform);
			
			lootboxFly.transform.DOScale(0.3f, 1.5f).SetEase(Ease.Linear);
			
			RewardDisplayer.SendImage(lootboxFly.GetComponentInChildren<Image>(), flyTargetLootboxes, lootboxElement.transform, () =>
			{
				Destroy(lootboxFly);
				UpdateLootboxCounter();
				UpdateButtonsState();
			});
				
			lootboxElement.BuySuccsess();

			// Analytics reads Count from the pack's first product, so the pack needs at least one
			// product.
			var lootbox = lootboxElement.ProductData.Products[0];

			if (MonoSingleton<RanchoBlastAnalyticsController>.Instance)
			{
					MonoSingleton<RanchoBlastAnalyticsController>.Instance.TrackLootBox(0, lootbox.Count, null, 1, 0);
			}

		}
		
		/// <summary>
		/// Cheat path: one reward per pack, taken from its first base product, with no
		/// de-duplication; a product that cannot be used is marked as a duplicate.
		/// </summary>
		public void SetRewardsFromLootbox(Products.BaseProductsPack[] productPack)
		{
			selectedProducts.Clear();
			foreach (var p in productPack)
			{
				Debug.Log("Product.ParentProductsPack.Key " + p.Key + " !((Product)p.GetBaseProducts()[0]).CanBeUsed() " + !((Products.Product)p.GetBaseProducts()[0]).CanBeUsed());
				selectedProducts.Add(new ProductData()
				{
					product = (Products.Product) p.GetBaseProducts()[0],
					isDuplicated = !((Products.Product) p.GetBaseProducts()[0]).CanBeUsed(),
					compensation = currentData.lootboxSettings.duplicateCompensation,
				});
			}
		}
		
		/// <summary>
		/// Draws weighted products until itemsCount distinct parent packs are collected or MaxCycle
		/// draws have passed. Example: with itemsCount 3, draws from packs A, A, B, C give A, B, C
		/// after 4 cycles. A missing lootbox type or an empty draw stops early and keeps whatever
		/// was already collected.
		/// </summary>
		public void SetRewardsFromLootbox(LootboxType lootboxType)
		{
			selectedProducts.Clear();

			int cycleCount = 0;

			var currentLootbox = currentData.lootboxSettings.availableLootboxProducts
				.Find(x => x.lootboxType == lootboxType);

			if (currentLootbox == null)
			{
				Debug.LogError($"Lootbox didn`t find! type: {lootboxType}");
				return;
			}
			
			while (selectedProducts.Count < currentData.lootboxSettings.itemsCount && cycleCount < MaxCycle)
			{
				cycleCount++;

				List<Products.Product> currentProducts = GetRandomProductPack(currentLootbox.weightsPack);
				
				if (currentProducts == null || currentProducts.Count == 0)
				{
					Debug.LogError($"Product didn`t find! lootboxType: {currentLootbox.lootboxType}");
					return;
				}

				Products.Product product = currentProducts[0];
				
				// Distinct by parent pack key, so two products of the same pack never both appear.
				if (!selectedProducts.Exists(x => x.product.ParentProductsPack.Key == product.ParentProductsPack.Key))
				{
					Debug.Log("Product.ParentProductsPack.Key " + product.ParentProductsPack.Key);
					selectedProducts.Add(new ProductData()
					{
						product = product,
						isDuplicated = !product.CanBeUsed(), 
						compensation = currentData.lootboxSettings.duplicateCompensation,
					});
				}
			}
			
			Debug.Log("cycleCount " + cycleCount);
		}

		/// <summary>
		/// Picks a weighted child. A leaf pack with products returns its list, a nested weighted
		/// pack recurses, and anything else, including a leaf with no products, returns null.
		/// </summary>
		private List<Products.Product> GetRandomProductPack(Products.ProductsPackWithPacksWeight pack)
		{
			if (pack.ChildProductsPacks.Count == 0)
			{
				return null;
			}
			
			IWeightObject product = pack.ChildProductsPacks.GetRandomWeightedItem();

			if (product is Products.ProductsPackWithWeight productsPackWithWeight && productsPackWithWeight.Products.Count > 0)
			{
				return productsPackWithWeight.Products;
			}
			if (product is Products.ProductsPackWithPacksWeight productsPackWithPacksWeight)
			{
				return GetRandomProductPack(productsPackWithPacksWeight);
			}
			return null;
		}

		/// <summary>
		/// Destroys the texture behind each product's UI icon sprite; products whose UI or icon is
		/// null are skipped.
		/// </summary>
		public void DestroyIcons(List<ProductData> list)
		{
			foreach (ProductData data in list)
			{
				UIBaseProduct product = data.product.Source.GetUI();
				if (product != null && product.icon != null)
				{
					Destroy(product.icon.sprite.texture);
				}
			}
		}

		/// <summary>
		/// The panel in front; activeWindow holds one of these or null.
		/// </summary>
		private enum LootboxActiveWindow
		{
			Market,
			Inventory,
		}
	}
}
