using System.Collections.Generic;
using GS;
using GS.Models;
using GS.Models.Responses;
using Products;
using UnityEngine.Purchasing;

namespace Lootbox
{
	/// <summary>
	/// Asks the server which lootboxes are on sale, adds their store products and opens the lootbox
	/// window; boxes reach the player only through an authorized purchase (a LootboxReward).
	/// </summary>
	public class LootboxController
	{
		private readonly Dictionary<ProductsPack, ProductKey> _availableSalePacks = new Dictionary<ProductsPack, ProductKey>();

		public LootboxControllerState State { get; private set; }

		private LootboxSettings _settings;
		private UnityEngine.GameObject _notification;

		/// <summary>
		/// Called by GameController when the controller is set.
		/// </summary>
		public void Init()
		{
			_settings = AssetBundlesLoader.Instance.GetSettingsAsset<LootboxSettings>("settings", null, "LootboxSettings", "asset");
			GameController.Instance.OnLootboxChanged += OnLootboxChanged;
			// Asked like the offers, with the session of the signed-in player if there is one.
			var session = GS.Server.Instance.Session;
			GS.Server.Instance.Request<List<ResponseLootbox>>("lootboxes", string.IsNullOrEmpty(session) ? null : "Bearer " + session, HandleLootboxesResponse);
		}

		/// <summary>
		/// Called by GameController when another controller replaces this one.
		/// </summary>
		public void Destroy()
		{
			GameController.Instance.OnLootboxChanged -= OnLootboxChanged;
		}

		private void OnLootboxChanged(LootboxType type, ValueChangedArgs<int> args)
		{
			RefreshState();
		}

		/// <summary>
		/// A lootbox is on sale when a pack of the settings has its id and one of its segments (if
		/// it has any) is active. The store may start only after this answer, whatever it was.
		/// </summary>
		private void HandleLootboxesResponse(ServerError serverError, List<ResponseLootbox> lootboxes)
		{
			if (serverError == null && lootboxes != null && _settings != null)
			{
				var products = new List<IAPProductData>();
				foreach (var lootbox in lootboxes)
				{
					var pack = _settings.salePacks.Find(x => x.Key == lootbox.Id);
					bool inSegment = lootbox.Segments == null || lootbox.Segments.Count == 0
						|| lootbox.Segments.Exists(x => OfferSegment.CreateSegmentByResponse(x).IsActive());
					if (pack == null || pack.Products.Count == 0 || lootbox.ProductKey == null || !inSegment || _availableSalePacks.ContainsKey(pack))
					{
						continue;
					}
					_availableSalePacks.Add(pack, lootbox.ProductKey);
					var rewards = new List<BaseReward> { new LootboxReward(pack.Products[0].Count, LootboxType.Default) };
					products.Add(new IAPProductData
					{
						productKey = lootbox.ProductKey,
						rewardsList = new RewardsList(rewards),
						type = IAPProductType.Lootbox,
						productType = ProductType.Consumable
					});
				}
				IapController.Instance.AddProductData(products);
			}
			IapController.Instance.IsLootboxHandleResponse = true;
			IapController.Instance.InitializePaymentSystem();
			RefreshState();
		}

		/// <summary>
		/// Off below the settings' level; the market shows only while boxes are on sale. The HUD's
		/// lootbox root shows while it is on, with the settings' icon put in it once.
		/// </summary>
		public void RefreshState()
		{
			if (_settings == null || GameController.Instance.GetMatch3Level() < _settings.minLevel)
			{
				State = LootboxControllerState.Disable;
			}
			else
			{
				State = _availableSalePacks.Count > 0 ? LootboxControllerState.EnableInventoryMarket : LootboxControllerState.EnableInventory;
			}

			var gameWindow = UIMainController.Instance.GetWindow<UIGameWindow>("GameUI");
			if (gameWindow != null)
			{
				gameWindow.notificationsPanel.SetActiveLootboxRoot(State != LootboxControllerState.Disable);
				if (State != LootboxControllerState.Disable && _notification == null)
				{
					_notification = UnityEngine.Object.Instantiate(_settings.notificationPrefab);
					gameWindow.notificationsPanel.AddLootboxNotification(_notification);
				}
			}
		}

		public void ShowLootboxPopup()
		{
			RefreshState();
			var window = UIMainController.Instance.GetWindow<UILootboxWindow>("LootboxPopup");
			if (window == null)
			{
				return;
			}
			window.SetData(new LootboxWindowData
			{
				state = State,
				lootboxSettings = _settings,
				availableSalePacks = _availableSalePacks,
			});
			window.OnClickBuyButtonEvent = (product, callback) => IapController.Instance.BuyProductID(product, callback);
			window.OpenWindow();
		}
	}
}
