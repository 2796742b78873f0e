/*
 * Drives the weapon upgrade panel in the same way as the ship-part view: lazy setup on the first
 * RefreshView, module subscriptions, and a main button routed by node state. Weapons add an
 * upgrade step after purchase and equip. Costs are computed from the weapon's next upgrade index
 * through ShipModule. Buying a weapon checks only currency; upgrading also needs a fixed count of
 * blueprints.
 */
using System;
using CommonProtocol;
using Menu.UI.Graphs;
using Menu.UI.Panels;
using DraviBex.SharedLogic;
using DraviBex.SharedLogic.Modules;
using DraviBex.SharedLogicBase;
using DraviBex.SharedLogicClient;
using Tools;
using UnityDI;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.UI;

namespace Menu.UI.Panels {
	public class ShipWeaponsUpgradeView : ShipUpgradeView {
		private WeaponsUpgradeHost _GraphHost;
		private WeaponsStatsHost _StatsHost;
		private PurchaseUpgradeWeaponButton _UpgradeButton;
		private WeaponBlueprintPriceView _BlueprintView;
		private ShipWeaponDescription _ShipWeaponDescription;
		private UpgradeBlockSizeController _Fitter;

		private ShipModule _ShipModule;
		private CurrencyModule _CurrencyModule;
		private InventoryModule _InventoryModule;

		private bool _Initialized;

		/// <summary>
		/// Runs once, so widgets are looked up and handlers subscribed a single time however often
		/// RefreshView is called.
		/// </summary>
		private void Initialize()
		{
			if (_Initialized)
				return;

			_Initialized = true;
			_GraphHost = GetComponentInChildren<WeaponsUpgradeHost>();
			_StatsHost = GetComponentInChildren<WeaponsStatsHost>();
			_UpgradeButton = GetComponentInChildren<PurchaseUpgradeWeaponButton>();
			_BlueprintView = GetComponentInChildren<WeaponBlueprintPriceView>();
			_ShipWeaponDescription = GetComponentInChildren<ShipWeaponDescription>();
			_Fitter = GetComponentInChildren<UpgradeBlockSizeController>();

			var sharedLogic = ContainerHolder.Container.Resolve<ISharedLogic>();
			_ShipModule = sharedLogic.GetModule<ShipModule>();
			_CurrencyModule = sharedLogic.GetModule<CurrencyModule>();
			_InventoryModule = sharedLogic.GetModule<InventoryModule>();

			_ShipModule.OnShipModified.Subscribe(OnShipModified);
			_InventoryModule.OnInventoryChanged.Subscribe(InventoryChange);
			_UpgradeButton.OnClick += OnMainButtonClick;
		}

		/// <summary>
		/// Reacts only when the panel's equipped part id matches the selected node's weapon model
		/// id. It then refreshes the existing widgets rather than rebuilding them.
		/// </summary>
		private void OnShipModified(string shipId)
		{
			if (ShipUpgradePanel.Instance.GetEquippedPartId() != _GraphHost.SelectedNode.WeaponModelID)
				return;

			_GraphHost.RefreshWidgets();
			_StatsHost.RefreshStats();

			InventoryChange();
		}

		private void InventoryChange()
		{
			_UpgradeButton.Refresh();
			_BlueprintView.Refresh();
			_ShipWeaponDescription.Refresh();
		}

		/// <summary>
		/// Costs for the next upgrade index are computed up front and shared by the purchase and
		/// upgrade branches.
		/// </summary>
		private void OnMainButtonClick()
		{
			var node = _GraphHost.SelectedNode;
			var ship = Backend.SelectedShip;
			var weaponDef = WeaponsUpgradeHost.Instance.ShipWeaponDefs[node.WeaponModelID];
			var weapon = ship.Weapons.Find(x => x.WeaponModelID == weaponDef.Id);

			if (weaponDef == null)
				return;

			// Example: a weapon not on the ship is priced at index 0; one at upgrade index 2 is
			// priced at index 3.
			var nextIndex = weapon == null ? 0 : weapon.WeaponUpgradeIndex + 1;
			var softCost = ShipModule.GetWeaponUpgradeSoft(weaponDef, nextIndex);
			var hardCost = ShipModule.GetWeaponUpgradeHard(weaponDef, nextIndex);

			var id = weaponDef.BlueprintId;
			// The blueprint count comes from a single ShipModule value used for every weapon,
			// whereas part definitions carry their own count.
			var needed = ShipModule.WeaponUpgradeBlueprintCount;
			var blueprints = _InventoryModule.GetItemCount(id);

			// Buying an unowned weapon checks only the two currencies, hard first. Blueprints are
			// never required on this branch.
			if (node.Purchased == false)
			{
				if (_CurrencyModule.Hard < hardCost)
					WindowsIntializers.ShowHardCurrencyShopWindow(hardCost - _CurrencyModule.Hard);
				else if (_CurrencyModule.Soft < softCost)
					WindowsIntializers.ShowSoftCurrencyShopWindow(softCost - _CurrencyModule.Soft);
				else
				{
					PurchaseManager.PurchaseShipWeapon(ship.ShipModelID, node.WeaponModelID);
					SharedLogicCommand.ShipModule.EquipWeapon(ship.ShipModelID, node.WeaponModelID);
				}
			}
			else if (node.Equipped == false)
				SharedLogicCommand.ShipModule.EquipWeapon(ship.ShipModelID, node.WeaponModelID);
			else if (node.Upgraded == false)
			{
				if (_CurrencyModule.Hard < hardCost)
					WindowsIntializers.ShowHardCurrencyShopWindow(hardCost - _CurrencyModule.Hard);
				else if (_CurrencyModule.Soft < softCost)
					WindowsIntializers.ShowSoftCurrencyShopWindow(softCost - _CurrencyModule.Soft);
				else if (blueprints < needed)
				{
					var blueprintDef = WindowsIntializers.GetBlueprintDef(id);
					if (blueprintDef == null || blueprintDef.HardCost == 0)
						return;

					var count = needed - blueprints;
					// Example: a hard cost of 10, 5 needed, 1 owned and a blueprint price of 4
					// give 4 to buy and an offered price of 26.
					var offeredHardCost = hardCost + count * blueprintDef.HardCost;
					Action purchaseCallback = null;
					// Passing OnMainButtonClick lets this method run again after the blueprint
					// purchase. It is passed only when the combined hard price is affordable.
					if (offeredHardCost <= _CurrencyModule.Hard)
					{
						purchaseCallback = OnMainButtonClick;
					}

					WindowsIntializers.ShowBuyBlueprintsWindow(blueprintDef, count, purchaseCallback);
				}
				else
				{
					// The upgrade targets the panel's equipped part id, not the node's model id.
					PurchaseManager.UpgradeShipWeapon(ship.ShipModelID, ShipUpgradePanel.Instance.GetEquippedPartId());
				}
			}
		}

		/// <summary>
		/// Widgets are rebuilt before the fitter is marked dirty, so the layout pass measures the
		/// new content.
		/// </summary>
		public override void RefreshView()
		{
			Initialize();

			_GraphHost.RebuildWidgets();
			_StatsHost.RebuildStats();
			_UpgradeButton.Refresh();
			_BlueprintView.Refresh();
			_ShipWeaponDescription.Refresh();
			_Fitter.SetDirty();
		}
	}
}
