/*
 * Runs the soft-currency shop page: it builds a widget per pack from SoftShopConfig, tracks one
 * selection, and buys the selected pack with hard currency. OnEnable waits for
 * Backend.Initialized, builds on the first enable and only refreshes afterwards. It also resolves
 * the currency module that Purchase checks the balance against. A completed IAP purchase forces a
 * full rebuild.
 */
using System.Collections.Generic;
using System.Linq;
using Menu.Config;
using UnityDI;
using UnityEngine;
using UnityEngine.UI;

namespace Menu.UI.Panels
{
	public class SoftShopContentView : MonoBehaviour
	{
		public SoftShopItemWidget SoftShopItem;
		public RectTransform SoftShopItemContainer;
		private bool _Populated;

		public Button PurchaseButton;
		public Text PurchaseButtonPrice;
		public Text PurchaseButtonCurrency;

		public SoftShopItemWidget SelectedItem { get; private set; }
		private IAP.IAPManager _IAPManager;
		private DraviBex.SharedLogic.Modules.CurrencyModule _CurrencyModule;
		private List<SoftShopItemWidget> ActiveWidgets = new List<SoftShopItemWidget>();
		private bool _IsInitialized;

		void OnEnable()
		{
			if (Backend.Initialized)
			{
				Intialize();
				if(!_Populated)
					Rebuild();
				else
					Refresh();
		        // The currency module is fetched on every enable once the backend is ready.
		        // Purchase depends on it being set.
		        var sharedLogic = ContainerHolder.Container.Resolve<DraviBex.SharedLogicBase.ISharedLogic>();
		        _CurrencyModule = sharedLogic.GetModule<DraviBex.SharedLogic.Modules.CurrencyModule>();
	        }
		}

		private void Intialize()
		{
			if (_IsInitialized)
				return;
			_IAPManager = ContainerHolder.Container.Resolve<IAP.IAPManager>();
			PurchaseButton.onClick.AddListener(Purchase);
			_IAPManager.OnPurchaseComplete += OnRebuild;
			_IsInitialized = true;
		}

		/// <summary>
		/// The rebuild is forced so the list is recreated even though it is already populated.
		/// </summary>
		void OnRebuild(bool result)
		{
			Rebuild(true);
		}

		public void Rebuild(bool force = false)
		{
			if (_Populated && !force)
				return;
			// A null pack list returns before _Populated is set, so the next non-forced call tries
			// again.
			ActiveWidgets.Clear();
			var packs = Tools.SingletonScriptableObject<SoftShopConfig>.Instance.RetrieveAvailablePacks();
			if (packs == null)
				return;

			for (var i = 0; i < SoftShopItemContainer.childCount; i++)
			{
				Destroy(SoftShopItemContainer.GetChild(i).gameObject);
			}

			for (var i = 0; i < packs.Count; i++)
			{
				var widget = Instantiate(SoftShopItem, SoftShopItemContainer);
				widget.Item = packs[i];
				widget.OnClick += OnShopItemClick;
				ActiveWidgets.Add(widget);
			}

			// After a rebuild the selection always resets to the first widget.
			SetSelectedItem(ActiveWidgets.FirstOrDefault());
			_Populated = true;
			Refresh();
		}

		private void OnShopItemClick(SoftShopItemWidget item)
		{
			SetSelectedItem(item);
		}

		public void Purchase()
		{
			// Buys directly when the hard balance covers the price. Otherwise it opens the
			// hard-currency shop with the shortfall, for example a price of 120 against a balance
			// of 50 passes 70.
			if (SelectedItem.Item.ProductDef.PriceHard <= _CurrencyModule.Hard)
				PurchaseManager.PurchaseSoftPack(SelectedItem.Item.PackId);
			else
			{
				int missing = SelectedItem.Item.ProductDef.PriceHard - _CurrencyModule.Hard;
				WindowsIntializers.ShowHardCurrencyShopWindow(missing, true);
			}
		}


		public void Refresh()
		{
			ActiveWidgets.ForEach(a => a.Refresh());
		}

		public void SetSelectedItem(SoftShopItemWidget item)
		{
			SelectedItem = item;
			ActiveWidgets.ForEach(a =>
			{
				a.Selected = a == item;
				a.RefreshSelection();
			});
			
			// The button shows the pack's hard-currency price from its definition rather than a
			// store price.
			PurchaseButtonPrice.text = Utils.ToSpacedString(item.Item.ProductDef.PriceHard);
		}

		void OnDestroy()
		{
			if(_IAPManager != null)
				_IAPManager.OnPurchaseComplete -= OnRebuild;
		}
	}
}
