/*
 * Drives the ship-part upgrade panel. On the first RefreshView it finds its child widgets and
 * resolves the ship, currency and inventory modules from the DI container. It then subscribes to
 * ship and inventory changes and to the upgrade button's clicks. RefreshView rebuilds the graph
 * and stats, then refreshes the price widgets. Module events refresh those same widgets in place.
 * A click on the selected node leads to one of four outcomes: a currency shop, a blueprint
 * purchase window, buying and equipping the part, or only equipping it.
 */
using System;
using CommonProtocol;
using Menu.UI.Graphs;
using DraviBex.SharedLogicClient;
using Tools;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.UI;
using DraviBex.SharedLogic;
using DraviBex.SharedLogic.Modules;
using DraviBex.SharedLogicBase;
using UnityDI;

namespace Menu.UI.Panels {
	public class ShipPartsUpgradeView : ShipUpgradeView {
		private ShipPartsGraphHost _GraphHost;
		private ShipPartsStatsHost _StatsHost;
		private PurchaseUpgradePartButton _UpgradeButton;
		private BlueprintPriceView _BlueprintView;
		private ShipPartDescription _ShipPartDescription;
		private UpgradeBlockSizeController _Fitter;
		
		private ShipModule _ShipModule;
		private CurrencyModule _CurrencyModule;
		private InventoryModule _InventoryModule;

		private bool _Initialized;

		/// <summary>
		/// Guarded by _Initialized, so repeated RefreshView calls look up widgets and subscribe
		/// handlers only once. A second subscription would run every handler twice per event.
		/// </summary>
		private void Initialize()
		{
			if (_Initialized)
				return;

			_Initialized = true;
			_GraphHost = GetComponentInChildren<ShipPartsGraphHost>();
			_StatsHost = GetComponentInChildren<ShipPartsStatsHost>();
			_UpgradeButton = GetComponentInChildren<PurchaseUpgradePartButton>();
			_BlueprintView = GetComponentInChildren<BlueprintPriceView>();
			_ShipPartDescription = GetComponentInChildren<ShipPartDescription>();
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
		/// Ignores modifications unless the panel's equipped part is the node selected in the
		/// graph. When it is, graph and stats are reloaded and the price widgets are refreshed
		/// through InventoryChange.
		/// </summary>
		private void OnShipModified(string shipId)
		{
			if (ShipUpgradePanel.Instance.GetEquippedPartId() != _GraphHost.SelectedNode.ShipPartId)
				return;

			_GraphHost.RefreshGraph();
			_StatsHost.RefreshStats();

			InventoryChange();
		}

		/// <summary>
		/// Refreshes only the button, blueprint price and description, and leaves graph and stats
		/// as they are.
		/// </summary>
		private void InventoryChange()
		{
			_UpgradeButton.Refresh();
			_BlueprintView.Refresh();
			_ShipPartDescription.Refresh();
		}

		/// <summary>
		/// Shortfalls are checked in a fixed order: hard currency, then soft, then blueprints. Only
		/// the window for the first shortfall found is shown.
		/// </summary>
		private void OnMainButtonClick()
		{
			var node = _GraphHost.SelectedNode;
			var ship = Backend.SelectedShip;

			if (node.Purchased == false)
			{
				var softCost = node.ViewedDef.PriceSoft;
				var hardCost = node.ViewedDef.PriceHard;

				var id = node.ViewedDef.BlueprintId;
				var needed = node.ViewedDef.BlueprintCount;
				var blueprints = _InventoryModule.GetItemCount(id);

				// Example: a hard cost of 50 with 30 held opens the hard-currency shop for the
				// missing 20.
				if (_CurrencyModule.Hard < hardCost)
					WindowsIntializers.ShowHardCurrencyShopWindow(hardCost - _CurrencyModule.Hard);
				else if (_CurrencyModule.Soft < softCost)
					WindowsIntializers.ShowSoftCurrencyShopWindow(softCost - _CurrencyModule.Soft);
				else if (blueprints < needed)
				{
					var blueprintDef = WindowsIntializers.GetBlueprintDef(id);
					// With no blueprint definition, or a zero hard price, there is nothing to
					// offer, so the click does nothing.
					if (blueprintDef == null || blueprintDef.HardCost == 0)
						return;

					var count = needed - blueprints;
					// Example: a hard cost of 10, 5 blueprints needed, 2 owned and a blueprint
					// price of 4 give a count of 3 and an offered price of 10 + 3*4 = 22.
					var offeredHardCost = hardCost + count*blueprintDef.HardCost;
					Action purchaseCallback = null;
					// The window gets OnMainButtonClick so this method can run again after the
					// blueprint purchase and reach the buy branch. It gets null when part plus
					// blueprints exceed the hard balance.
					if (offeredHardCost <= _CurrencyModule.Hard)
					{
						purchaseCallback = OnMainButtonClick;
					}

					WindowsIntializers.ShowBuyBlueprintsWindow(blueprintDef, count, purchaseCallback);
				}
				else
				{
					// Purchases, then equips, so a newly bought part becomes the active one
					// straight away.
					PurchaseManager.PurchaseShipPart(ship.ShipModelID, node.ShipPartId);
					SharedLogicCommand.ShipModule.EquipPart(ship.ShipModelID, node.ShipPartId);
				}
			}
			else if(node.Equipped == false)
				SharedLogicCommand.ShipModule.EquipPart(ship.ShipModelID, node.ShipPartId);
		}

		/// <summary>
		/// Initialize runs first so the widget fields are set. The fitter is marked dirty last,
		/// after every child has rebuilt its content.
		/// </summary>
		public override void RefreshView()
		{
			Initialize();

			_GraphHost.RebuildGraph();
			_StatsHost.RebuildStats();
			_ShipPartDescription.Refresh();
			_UpgradeButton.Refresh();
			_BlueprintView.Refresh();
			_Fitter.SetDirty();
		}

		/// <summary>
		/// Unsubscribes from the module events. The null checks cover a view destroyed before
		/// Initialize ever ran.
		/// </summary>
		private void OnDestroy()
		{
			if (_ShipModule != null)
				_ShipModule.OnShipModified.Unsubscribe(OnShipModified);

			if (_InventoryModule != null)
				_InventoryModule.OnInventoryChanged.Unsubscribe(InventoryChange);

			_ShipModule = null;
			_InventoryModule = null;
			_ShipModule = null;
		}
	}
}
