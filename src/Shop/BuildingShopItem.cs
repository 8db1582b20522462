/*
 * Shop item for a building decor option named by buildingName and skinName. Buying checks the
 * player's currency for the chosen price. With enough, it stores the price, plays the cutscene,
 * loads the idle action and completes the purchase. Without enough, it records the shop as the
 * purchase source and opens the bank popup.
 */
using System;
using Match3Engine;
using UnityEngine;
namespace Shop
{
	[CreateAssetMenu(menuName = "Shop/BuildingShopItem")]
	public class BuildingShopItem : ShopItem
	{
		public string buildingName;
		public string skinName;

		public override string LocalizedBoughtText
		{
			get { return Language.Get( "Buildings.Bought", "Shop" ); }
		}
		
		public override string LocalizedShopItemDescription
		{
			get { return Language.Get(key + ".Description", "Shop"); }
		}

		public override ShopItemType Type
		{
			get { return ShopItemType.decor; }
		}

		public override void ShowPopup()
		{
			UICustomizeBuildingShopWindow window = UIMainController.Instance.GetWindow<UICustomizeBuildingShopWindow>("CustomizeBuildingShop");
			// The handler is detached again in OnChoise, so each ShowPopup reacts to a single
			// choice.
			window.OnChoise += OnChoise;
		}

		public override void OnChoise(PopupCallbackType type)
		{
			base.OnChoise(type);
			UICustomizeBuildingShopWindow window = UIMainController.Instance.GetWindow<UICustomizeBuildingShopWindow>("CustomizeBuildingShop");
			window.OnChoise -= OnChoise;
			
		}

		public override void Buy(Price price)
		{
			if (GameController.Instance.HasCurrencyAmount( price.value, price.currencyType ))
			{
				m_Price = price;
				ShowCutsene();
				LoadIdle();
				Complete();
			}
			else
			{
				IapController.Instance.TrackCurrentSource(IAPSource.Shop, key);
				UIMainController.Instance.GetWindow("BankPopup").OpenWindow();
			}
		}

		public override void Complete()
		{
			base.Complete();
		}

		private void UnlockSkin()
		{
			Building building = GameController.Instance.Locations.GetBuildingByName( buildingName );
			// An unknown skin name leaves the building unchanged; a known one becomes unlocked and
			// purchased.
			if (building.SkinOptions.ContainsKey(skinName))
			{
				BuildingSkinOption option = building.SkinOptions[skinName];
				option.status = Status.unlocked;
				option.Purchased = true;
			}
		}

		public override void LoadIdle()
		{
			base.LoadIdle();
			// After the base idle loading, the idle object is also loaded onto the main character.
			GameController.Instance.LoadActionToMainCharacter( idleObjectName );
		}
	}
}
