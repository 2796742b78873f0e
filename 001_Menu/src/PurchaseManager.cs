/*
 * Starts every purchase, sale and reward claim the menu makes, always tagging an analytics
 * resource transaction with a category and item id through GAController first and only then
 * running the action. Items bought with real money (hard packs, premium accounts, offer packs,
 * premium ships) go to IAPManager.InitiatePurchase with a purchase type and cart type. The rest go
 * straight to SharedLogicCommand modules. The IAP manager is resolved from the DI container once
 * and then kept in a static field.
 */
using Integrations.GameAnalyticsIntegrations;
using DraviBex.SharedLogic.Modules;
using DraviBex.SharedLogicClient;
using System.Collections.Generic;
using UnityDI;

public static class PurchaseManager
{
	/// <summary>
	/// Cached IAP manager; stays null until the IAPManager property first reads it.
	/// </summary>
	private static IAP.IAPManager _IAPManager;

	/// <summary>
	/// Reads Backend.SharedLogic on each access; used only for the owned slot count in
	/// PurchaseSlot.
	/// </summary>
	static DraviBex.SharedLogicBase.ISharedLogic SharedLogic
	{
		get { return Backend.SharedLogic; }
	}

	/// <summary>
	/// Resolves from the container on first use; a null result is not cached, so resolution is
	/// tried again on the next access.
	/// </summary>
	private static IAP.IAPManager IAPManager
	{
		get
		{
			if(_IAPManager == null)
			{
				_IAPManager = ContainerHolder.Container.Resolve<IAP.IAPManager>();
			}

			return _IAPManager;
		}
	}

	public static void PurchaseHardPack(string packId, string cartType)
	{
		GAController.SetupResourceTransaction("HardPack", packId);
		IAPManager.InitiatePurchase(packId, IAP.PurchaseType.HardCurrency, cartType);
	}

	public static void PurchaseSoftPack(string packId)
	{
		GAController.SetupResourceTransaction("SoftPack", packId);
		SharedLogicCommand.ShopModule.PurchaseProduct(packId);
	}

	public static void PurchaseFreeGold(string packId)
	{
		GAController.SetupResourceTransaction("FreeGold", packId);
		SharedLogicCommand.ShopModule.PurchaseProduct(packId);
	}

	public static void PurchasePremiumAccount(string packId, string cartType)
	{
		GAController.SetupResourceTransaction("PremiumAccount", packId);
		IAPManager.InitiatePurchase(packId, IAP.PurchaseType.PremiumAccount, cartType);
	}

	public static void PurchaseOfferPack(string packId, string cartType)
	{
		GAController.SetupResourceTransaction("OfferPack", packId);
		IAPManager.InitiatePurchase(packId, IAP.PurchaseType.OfferPack, cartType);
	}

	public static void PurchaseBlueprint(string packId, int count)
	{
		GAController.SetupResourceTransaction("Blueprint", packId);
		SharedLogicCommand.ShipModule.BuyBlueprint(packId, count);
	}

	public static void PurchaseSlot()
	{
		// The id names the slot about to be bought, one past the current count, and is read before
		// BuyNextSlot runs: owning 3 slots gives "slot_4".
		string slotId = "slot_" + (SharedLogic.GetModule<ShipModule>().OwnedSlotCount + 1);
		GAController.SetupResourceTransaction("Slot", slotId);
		SharedLogicCommand.ShipModule.BuyNextSlot();
	}

	public static void PurchaseShip(ShipDef shipDef, string cartType)
	{
		// Premium ships are bought through the store; non-premium ones are bought with in-game
		// currency via ShipModule.BuyShip.
		if(shipDef.IsPremium)
		{
			PurchasePremiumShip(shipDef.Id, cartType);
		}
		else
		{
			PurchaseNormalShip(shipDef.Id);
		}
	}

	static void PurchasePremiumShip(string shipId, string cartType)
	{
		GAController.SetupResourceTransaction("Ship", shipId);
		IAPManager.InitiatePurchase(shipId, IAP.PurchaseType.Ship, cartType);
	}

	static void PurchaseNormalShip(string shipId)
	{
		GAController.SetupResourceTransaction("Ship", shipId);
		SharedLogicCommand.ShipModule.BuyShip(shipId);
		// The ship purchase event is reported after BuyShip and only on this path; premium ships
		// do not report it here.
		GAController.OnShipPurchase(shipId);
	}

	public static void SellShip(string shipId)
	{
		GAController.SetupResourceTransaction("Ship", shipId);
		SharedLogicCommand.ShipModule.SellShip(shipId);
	}

	public static void PurchaseShipPart(string shipId, string partId)
	{
		GAController.SetupResourceTransaction("Upgrade", partId);
		SharedLogicCommand.ShipModule.BuyPart(shipId, partId);
	}

	public static void PurchaseShipWeapon(string shipId, string weaponId)
	{
		GAController.SetupResourceTransaction("Upgrade", weaponId);
		SharedLogicCommand.ShipModule.BuyWeapon(shipId, weaponId);
	}

	public static void UpgradeShipWeapon(string shipId, string weaponId)
	{
		GAController.SetupResourceTransaction("Upgrade", weaponId);
		SharedLogicCommand.ShipModule.UpgradeWeapon(shipId, weaponId);
	}

	/// <summary>
	/// Returns whatever ChestModule.PurchaseChest returns, after the transaction is tagged.
	/// </summary>
	public static bool PurchaseChest(string chestId)
	{				
		GAController.SetupResourceTransaction("Chest", chestId);
		return SharedLogicCommand.ChestModule.PurchaseChest(chestId);
	}

	public static List<InventoryItemData> OpenChest(string chestId)
	{
		GAController.SetupResourceTransaction("ChestReward", chestId);
		GAController.OnOpenChest(chestId);
		return SharedLogicCommand.ChestModule.OpenChest(chestId);
	}

	public static void TransferBattleReward()
	{
		// The reward id depends on whether the premium account is active at the moment the reward
		// is transferred.
		string rewardId = Backend.PremiumAccountActive ? "battle_reward_premium" : "battle_reward";
		GAController.SetupResourceTransaction("BattleReward", rewardId);
		SharedLogicCommand.BattleRewardModule.TransferBattleReward();
	}

	public static void PurchaseUsername(string username)
	{
		GAController.SetupResourceTransaction("Username", "Username");
		SharedLogicCommand.AccountInfoModule.SetUsername(username, true);
	}

	public static void PurchaseResetSkills()
	{
		GAController.SetupResourceTransaction("Skills", "ResetSkills");
		SharedLogicCommand.CaptainModule.ResetSkills();
	}

	public static void ClaimDailyBonusReward()
	{
		GAController.SetupResourceTransaction("DailyBonus", "ClaimReward");
		SharedLogicCommand.DailyBonusModule.CompleteStep();
	}
}
