/*
 * Sells shop products for hard currency and hands out their contents as inventory rewards.
 * Products, their item rows and currency codes come from injected definition tables.
 * ShopModuleState stores the ids of one-time offers already bought. A purchase is allowed only if
 * the product is available: a one-time offer not yet bought, and any restriction satisfied against
 * ShipModule's hangar. After payment every item row of the product goes through
 * InventoryModule.TransferReward.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityDI;

using CommonProtocol;
using DraviBex.SharedLogicBase;
using DraviBex.Serialization;

namespace DraviBex.SharedLogic.Modules
{
	#region Auto-generated

	/// <summary>
	/// ExpiredProducts holds the ids of one-time offers that have already been bought.
	/// </summary>
	[MessagePack.MessagePackObject(false)]
	public class ShopModuleState
	{
		[MessagePack.Key(0)]
		public HashSet<string> ExpiredProducts;
	}

	#endregion

	[Serializable]
	public class CurrencyCodeDef
	{
		public string Id;
		public string UnicodeArialSymbol;
	}

	[Serializable]
	public class ShopProductDef
	{
		public string Id;
		public int PriceHard;
		public bool OneTimeOffer;
		public ShopProductRestrictionType RestrictionType;
		public string RestrictionParameter;
	}

	[Serializable]
	public class ShopProductItemDef
	{
		public string ProductId;
		public string ItemId;
		public int Count;
	}

	public class ShopModule : SharedLogicModule<ShopModuleState>
	{
		#region Dependencies

		[Dependency]
		ShipModule _ShipModule;

		[Dependency]
		CurrencyModule _CurrencyModule;

		[Dependency]
		InventoryModule _InventoryModule;

		[GooglePageRef("CurrencyCodes")][Dependency]
		List<CurrencyCodeDef> _CurrencyCodeDefs = new List<CurrencyCodeDef>();

		[Dependency]
		Dictionary<string, CurrencyCodeDef> _CurrencyCodeDict = new Dictionary<string, CurrencyCodeDef>();

		[GooglePageRef("ShopProducts")][Dependency]
		List<ShopProductDef> _ShopProductDefs = new List<ShopProductDef>();

		[Dependency]
		Dictionary<string, ShopProductDef> _ShopProductDict = new Dictionary<string, ShopProductDef>();


		[GooglePageRef("ShopProductItems")][Dependency]
		List<ShopProductItemDef> _ShopProductItemDefs = new List<ShopProductItemDef>();

		Dictionary<string, List<ShopProductItemDef>> _ShopProductContent;

		#endregion

		/// <summary>
		/// Item rows are grouped by ProductId on first access and cached; later reads don't regroup
		/// _ShopProductItemDefs.
		/// </summary>
		public Dictionary<string, List<ShopProductItemDef>> ShopProductContent
		{
			get
			{
				if (_ShopProductContent == null)
					_ShopProductContent = _ShopProductItemDefs.GroupBy(a => a.ProductId).ToDictionary(a => a.Key, a => a.ToList());
				return _ShopProductContent;
			}
		}

		public override void MakeDefaultState()
		{
			State = new ShopModuleState
			{
				ExpiredProducts = new HashSet<string>()
			};
		}

		/// <summary>
		/// Returns false for a one-time offer already bought, or for a Ship-restricted product
		/// whose RestrictionParameter names a ship the player owns. Any other non-None restriction
		/// type is always unavailable.
		/// </summary>
		public bool CheckProductAvalable(string productId)
		{
			var productDef = _ShopProductDict[productId];
			if (productDef.OneTimeOffer && State.ExpiredProducts.Contains(productId))
				return false;
			if (productDef.RestrictionType != ShopProductRestrictionType.None)
			{
				switch (productDef.RestrictionType)
				{
					case ShopProductRestrictionType.Ship:
						if (_ShipModule.OwnedShips.Any(a => a.ShipModelID == productDef.RestrictionParameter))
							return false;
						break;
					default:
						return false;
				}
			}


			return true;
		}



		[SharedCommand]
		internal void PurchaseProduct(string productId)
		{
			if (!CheckProductAvalable(productId))
				return;
			var productDef = _ShopProductDict[productId];
			// The indexer throws for a product that has no item rows.
			var productContent = ShopProductContent[productId];
			if (_CurrencyModule.CheckCurrency(0, productDef.PriceHard))
				if (_CurrencyModule.PurchaseItem(0, productDef.PriceHard))
				{
					TransferProduct(productContent);
					// A one-time offer is marked expired only after payment succeeds, so a failed
					// purchase leaves it available.
					if (productDef.OneTimeOffer)
						State.ExpiredProducts.Add(productId);
				}
		}

		/// <summary>
		/// Each row becomes a separate reward with its own ItemId and Count.
		/// </summary>
		private void TransferProduct(List<ShopProductItemDef> content)
		{
			for (int i = 0; i < content.Count; i++)
			{
				var current = content[i];
				var reward = new InventoryItemData
				{
					ItemId = current.ItemId,
					Count = current.Count
				};
				_InventoryModule.TransferReward(reward);
			}
		}

	}
}

namespace S
{
	/// <summary>
	/// The payload mirrors PurchaseProduct, with its single productId argument under key 1.
	/// </summary>
	[MessagePack.MessagePackObject(false)]
	public class ShopModule_PurchaseProduct
	{
		[MessagePack.Key(1)]
		public string productId { get; set; }
	}
}
