/*
 * Keeps a player's hangar: the owned ships, the selected ship, the slot count, and each ship's
 * parts, weapons and weapon upgrade levels, all in a MessagePack-keyed ShipModuleState. Commands
 * marked [SharedCommand] check their inputs, then take payment through CurrencyModule and
 * blueprints through InventoryModule, change State, and schedule ScheduledAction events for
 * listeners. A ship always enters the hangar through SetShipOwned, which builds its starting
 * loadout with CreateShipData. Definition lists and id-keyed dictionaries are injected as
 * dependencies. The classes in namespace S have one class per command, with properties matching
 * that command's parameters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityDI;

using CommonProtocol;
using DraviBex.Serialization;
using DraviBex.SharedLogicBase;

namespace DraviBex.SharedLogic.Modules
{
	#region Auto-generated

	/// <summary>
	/// Serialized hangar state; ShipData entries in OwnedShips are keyed by ShipModelID, and each
	/// ship appears at most once.
	/// </summary>
	[MessagePack.MessagePackObject(false)]
	public class ShipModuleState
	{
		[MessagePack.Key(0)]
		public int ModuleVersion { get; set; }

		[MessagePack.Key(1)]
		public string SelectedShipID { get; set; }

		[MessagePack.Key(2)]
		public List<ShipData> OwnedShips { get; set; }

		[MessagePack.Key(3)]
		public int SlotCount { get; set; }
	}

	#endregion

	/// <summary>
	/// Every mutation checks ownership, slots, level or currency first and returns silently when a
	/// check fails.
	/// </summary>
	public class ShipModule : SharedLogicModule<ShipModuleState>
	{
		#region Dependencies

		[Dependency]
		CurrencyModule _CurrencyModule;

		[Dependency]
		InventoryModule _InventoryModule;

		[Dependency]
		CaptainModule _CaptainModule;

		[GooglePageRef("Ships")]
		[Dependency]
		List<ShipDef> _ShipDefs;

		/// <summary>
		/// Dictionary indexers used below throw KeyNotFoundException for an id with no definition,
		/// so such commands fail before any check runs.
		/// </summary>
		[Dependency]
		Dictionary<string, ShipDef> _ShipDict;


		[GooglePageRef("ShipParts")]
		[Dependency]
		List<ShipPartDef> _ShipPartDefs;

		[Dependency]
		Dictionary<string, ShipPartDef> _ShipPartDict;

		[GooglePageRef("ShipWeapons")]
		[Dependency]
		List<ShipWeaponDef> _ShipWeaponDefs;

		[Dependency]
		Dictionary<string, ShipWeaponDef> _ShipWeaponDict;
		
		[GooglePageRef("Blueprints")]
		[Dependency]
		List<BlueprintDef> _BlueprintDefs;

		[Dependency]
		Dictionary<string, BlueprintDef> _BlueprintDict;

		[Dependency]
		List<ItemDef> _ItemDefs;
		#endregion
		/// <summary>
		/// A new state starts with two slots, so after the default ship is added one slot is still
		/// free.
		/// </summary>
		private const int InitialSlotsCount = 2;
		private const float FirstSlotPrice = 10.0f;
		private const float SlotPriceCoeff = 1.0f;

		/// <summary>
		/// Upgrade indices run from 0 to this value; UpgradeWeapon stops once a weapon reaches it.
		/// </summary>
		public const int WeaponUpgradeCount = 10;
		/// <summary>
		/// Upgrades numbered below this cost no hard currency (see GetWeaponUpgradeHard).
		/// </summary>
		public const int FirstUpdgradeWeaponLevelHard = 8;
		public const int WeaponUpgradeBlueprintCount = 1;
		public const int MaxSlotCost = 1000000;

		/// <summary>
		/// Events are queued through ScheduledActionCaller; OnShipModified and OnGotShip carry a
		/// ship id.
		/// </summary>
		public ScheduledAction OnHangarChanged;
		public ScheduledAction OnSelectedShipChanged;
		public ScheduledAction<string> OnShipModified;
		public ScheduledAction<string> OnGotShip;

		public ShipModule()
		{
			OnHangarChanged = new ScheduledAction(ScheduledActionCaller);
			OnSelectedShipChanged = new ScheduledAction(ScheduledActionCaller);
			OnShipModified = new ScheduledAction<string>(ScheduledActionCaller);
			OnGotShip = new ScheduledAction<string>(ScheduledActionCaller);

		}

		/// <summary>
		/// SelectedShip and GetHangarShip return null when no owned ship matches the id.
		/// </summary>
		public string SelectedShipID => State.SelectedShipID;

		public ShipData SelectedShip
		{
			get
			{
				var ship = FindHangarShip(State.SelectedShipID);
				return CloneMessagePackObject<ShipData>(ship);
			}
		}
		public List<ShipData> OwnedShips => CloneMessagePackObject<List<ShipData>>(State.OwnedShips);
		/// <summary>
		/// Free slots are counted as purchased slots minus owned ships.
		/// </summary>
		public int EmptySlotsCount => OwnedSlotCount - State.OwnedShips.Count;
		public int OwnedSlotCount => State.SlotCount;

		/// <summary>
		/// The price grows exponentially with slots bought beyond the initial two, is rounded down
		/// to a multiple of 5, and is capped at MaxSlotCost. Examples: 2 slots gives 10·e^0 = 10; 3
		/// slots gives 27.18, which becomes 25; 4 slots gives 73.89, which becomes 70.
		/// </summary>
		public int NextSlotPrice
		{
			get
			{
				var price = FirstSlotPrice * LordaraMathf.Exp(SlotPriceCoeff * (OwnedSlotCount - InitialSlotsCount));
				price -= price % 5;
				price = LordaraMathf.Min(price, MaxSlotCost);
				return LordaraMathf.RoundToInt(price);
			}
		}

		/// <summary>
		/// The first definition flagged IsDefault is added and then selected; this order is
		/// required because SelectShip ignores unowned ships. With no default definition the hangar
		/// starts empty and nothing is selected.
		/// </summary>
		public override void MakeDefaultState()
		{
			State = new ShipModuleState
			{
				ModuleVersion = WeaponUpgradeCount,
				OwnedShips = new List<ShipData>(),
				SlotCount = InitialSlotsCount,
			};

			foreach (var shipDef in _ShipDefs)
				if (shipDef.IsDefault)
				{
					SetShipOwned(shipDef.Id);
					SelectShip(shipDef.Id);
					break;
				}
		}

		public ShipData GetHangarShip(string shipID)
		{
			return CloneMessagePackObject<ShipData>(FindHangarShip(shipID));
		}

		/// <summary>
		/// The cost is UpgradeSoft·e^(MultiplierSoft·(n−1)), truncated to int, so upgrade 1 costs
		/// exactly UpgradeSoft. Example: UpgradeSoft 100, multiplier 0.5, n = 3 gives 271.8, which
		/// becomes 271.
		/// </summary>
		public static int GetWeaponUpgradeSoft(ShipWeaponDef weaponDef, int nextUpgradeIndex)
		{
			var priceSoft = Math.Exp(weaponDef.MultiplierSoft * (nextUpgradeIndex - 1)) * weaponDef.UpgradeSoft;
			return (int)priceSoft;
		}

		/// <summary>
		/// Indices below FirstUpdgradeWeaponLevelHard cost 0. From index 8 the cost is
		/// UpgradeHard·e^(MultiplierHard·(n−10)): with multiplier 1 and UpgradeHard 100, index 8
		/// costs 13 and index 10 costs exactly 100.
		/// </summary>
		public static int GetWeaponUpgradeHard(ShipWeaponDef weaponDef, int nextUdgradeIndex)
		{
			var priceHard = nextUdgradeIndex >=FirstUpdgradeWeaponLevelHard
				? Math.Exp(weaponDef.MultiplierHard*(nextUdgradeIndex - FirstUpdgradeWeaponLevelHard - 2)) * weaponDef.UpgradeHard
				: 0 ;
			return  (int)priceHard;
		}
		
		/// <summary>
		/// Builds a fresh ShipData from every part and weapon flagged IsDefault for this ship. The
		/// first default chassis, deck and structure are installed, and First throws if any of the
		/// three is missing.
		/// </summary>
		public ShipData CreateShipData(ShipDef shipDef)
		{
			var parts = _ShipPartDefs.Where(a => a.IsDefault && a.ShipId == shipDef.Id);
			var weapons = _ShipWeaponDefs.Where(a => a.IsDefault && a.ShipId == shipDef.Id);

			var chassis = parts.First(a => a.PartType == ShipPartType.Chassis);
			var deck = parts.First(a => a.PartType == ShipPartType.Deck);
			var structure = parts.First(a => a.PartType == ShipPartType.Structure);
			var ownedWeapons = weapons.Select(a => new WeaponData
			{
				WeaponModelID = a.Id,
				WeaponUpgradeIndex = 0
			}).ToList();
			// For each WeaponType, the first owned weapon of that type is equipped; the dictionary
			// stores its index into ownedWeapons, so the order of that list matters.
			var equippedWeapons = new Dictionary<WeaponType, int>();
			var weaponTypes = Enum.GetValues(typeof(WeaponType));
			for (int i = 0; i < weaponTypes.Length; i++)
			{
				var weaponType = (WeaponType)weaponTypes.GetValue(i);
				WeaponData firstWeapon = null;
				ShipWeaponDef firstWeaponDef = null;
				foreach (var weapon in ownedWeapons)
				{
					firstWeaponDef = _ShipWeaponDict[weapon.WeaponModelID];
					if (firstWeaponDef.WeaponType != weaponType)
						continue;
					firstWeapon = weapon;
					break;
				}
				if (firstWeapon != null)
					equippedWeapons[weaponType] = ownedWeapons.IndexOf(firstWeapon);
			}
			
			var shipData = new ShipData
			{
				ShipModelID = shipDef.Id,
				ShipChassisID = chassis.Id,
				ShipDeckID = deck.Id,
				ShipStructureID = structure.Id,
				Weapons = ownedWeapons,
				EquippedWeapons = equippedWeapons,
				Parts = parts.Select(a => a.Id).ToList()
			};
			return shipData;
		}

		/// <summary>
		/// Grants a ship without checking price, level or flags, unless it is already owned. A
		/// premium ship adds its own slot, and a full hangar gets one more slot, so SetShipOwned
		/// always finds room.
		/// </summary>
		internal void TransferShip(string shipID)
		{
			var ship = FindHangarShip(shipID);
			if (ship != null)
				return;
			var shipDef = _ShipDict[shipID];
			if (shipDef.IsPremium)
			{
				State.SlotCount += 1;
			}

			if (EmptySlotsCount <= 0)
			{
				State.SlotCount += 1;
			}
			SetShipOwned(shipID);
		}

		/// <summary>
		/// Refuses when no slot is free or the ship is already owned; only this path adds to
		/// OwnedShips and raises OnHangarChanged.
		/// </summary>
		private void SetShipOwned(string shipID)
		{
			if (EmptySlotsCount <= 0)
				return;
			var ship = FindHangarShip(shipID);
			if (ship != null)
				return;
			var shipDef = _ShipDict[shipID];
			var shipData = CreateShipData(shipDef);
			State.OwnedShips.Add(shipData);
			OnHangarChanged.Schedule();
		}
		/// <summary>
		/// Assumes the ship is owned, because a null ship would throw on ship.Parts.
		/// </summary>
		private void SetPartOwned(string shipId, string partId)
		{
			var ship = FindHangarShip(shipId);
			if (!ship.Parts.Contains(partId))
				ship.Parts.Add(partId);
		}
		/// <summary>
		/// New weapons are appended, so the indices already stored in EquippedWeapons still point
		/// at the same entries.
		/// </summary>
		private void SetWeaponOwned(string shipId, string weaponID)
		{
			var ship = FindHangarShip(shipId);
			if (ship.Weapons.Find(x => x.WeaponModelID == weaponID) == null)
			{
				var weaponDef = _ShipWeaponDict[weaponID];
				var weaponData = new WeaponData
				{
					WeaponModelID = weaponDef.Id,
					WeaponUpgradeIndex = 0,
				};
				ship.Weapons.Add(weaponData);
			}
		}

		internal void AddSlot()
		{
			State.SlotCount++;
			OnHangarChanged.Schedule();
		}

		[SharedCommand]
		internal void ResetState()
		{
			MakeDefaultState();
		}

		/// <summary>
		/// Selecting the current ship or a ship that is not owned does nothing and raises no event.
		/// </summary>
		[SharedCommand]
		internal void SelectShip(string shipID)
		{
			if (State.SelectedShipID != shipID)
			{
				if (State.OwnedShips.Any(a => a.ShipModelID == shipID))
				{
					State.SelectedShipID = shipID;
					OnSelectedShipChanged.Schedule();
				}
			}
		}

		[SharedCommand]
		internal void BuyNextSlot()
		{
			// Slots are paid for in hard currency only; the soft amount passed is 0.
			if (_CurrencyModule.PurchaseItem(0, NextSlotPrice))
			{
				State.SlotCount++;
				OnHangarChanged.Schedule();
			}
		}

		/// <summary>
		/// Purchasable only if not owned, not social or premium, a slot is free, the captain level
		/// is high enough, and payment succeeds.
		/// </summary>
		[SharedCommand]
		internal void BuyShip(string shipID)
		{
			var shipDef = _ShipDict[shipID];
			var ship = FindHangarShip(shipID);
			if (ship != null)
				return;
			if (shipDef.IsSocial || shipDef.IsPremium)
				return;
			if (EmptySlotsCount <= 0)
				return;
			if (_CaptainModule.Level < shipDef.CaptainLevel)
				return;
			if (_CurrencyModule.CheckCurrency(shipDef.PriceSoft, shipDef.PriceHard))
				if (_CurrencyModule.PurchaseItem(shipDef.PriceSoft, shipDef.PriceHard))
					TransferShip(shipID);
		}

		/// <summary>
		/// The last remaining ship can't be sold, and a sale also needs an item definition of type
		/// CurrencySoft to pay out through.
		/// </summary>
		[SharedCommand]
		internal void SellShip(string shipID)
		{
			var shipDef = _ShipDict[shipID];
			var ship = FindHangarShip(shipID);
			if (ship == null)
				return;
			if (State.OwnedShips.Count <= 1)
				return;
			var softItemDef = _ItemDefs.Find(x => x.ItemType == ItemType.CurrencySoft);
			if (softItemDef == null)
				return;
			if (State.OwnedShips.RemoveAll(x => x.ShipModelID == shipID) > 0)
			{
				if (State.SelectedShipID == shipID)
				{
					// At least one ship remains here because the count was above 1 before removal,
					// so index 0 exists.
					var newShipID = State.OwnedShips[0].ShipModelID;
					SelectShip(newShipID);
				}
				var newReward = new InventoryItemData
				{
					ItemId = softItemDef.Id,
					Count = shipDef.SellPriceSoft
				};
				_InventoryModule.TransferReward(newReward);
				OnHangarChanged.Schedule();
			}
		}

		/// <summary>
		/// Each step runs only if the one before it succeeded: the balance and blueprint check,
		/// then blueprint removal, then payment.
		/// </summary>
		[SharedCommand]
		internal void BuyPart(string shipID, string partID)
		{
			var partDef = _ShipPartDict[partID];
			var ship = FindHangarShip(shipID);
			if (ship != null)
				if (PresenceCurrencyAndBlueprint(partDef.BlueprintId, partDef.BlueprintCount, partDef.PriceSoft, partDef.PriceHard))
					if (_InventoryModule.RemoveItem(partDef.BlueprintId, partDef.BlueprintCount))
						if (_CurrencyModule.PurchaseItem(partDef.PriceSoft, partDef.PriceHard))
							SetPartOwned(shipID, partID);
		}

		/// <summary>
		/// A part counts as equipped once it is in the ship's Parts list. Its type picks which slot
		/// is replaced, and OnShipModified is raised even for other part types.
		/// </summary>
		[SharedCommand]
		internal void EquipPart(string shipID, string partID)
		{
			var ship = FindHangarShip(shipID);
			if (ship != null)
				if (ship.Parts.Contains(partID))
				{
					var partDef = _ShipPartDict[partID];
					switch (partDef.PartType)
					{
						case ShipPartType.Chassis:
							ship.ShipChassisID = partID;
							break;
						case ShipPartType.Deck:
							ship.ShipDeckID = partID;
							break;
						case ShipPartType.Structure:
							ship.ShipStructureID = partID;
							break;
					}
					OnShipModified.Schedule(shipID);
				}
		}

		/// <summary>
		/// Weapons cost currency only, with no blueprints; SetWeaponOwned skips a weapon the ship
		/// already has.
		/// </summary>
		[SharedCommand]
		internal void BuyWeapon(string shipID, string weaponID)
		{
			var weaponDef = _ShipWeaponDict[weaponID];
			var ship = FindHangarShip(shipID);
			if (ship != null)
				if (_CurrencyModule.PurchaseItem(weaponDef.PriceSoft, weaponDef.PriceHard))
					SetWeaponOwned(shipID, weaponID);
		}

		[SharedCommand]
		internal void EquipWeapon(string shipID, string weaponID)
		{
			var ship = FindHangarShip(shipID);
			if (ship != null)
			{
				// EquippedWeapons stores this index into ship.Weapons, not the weapon id.
				var weaponIndex = ship.Weapons.FindIndex(a => a.WeaponModelID == weaponID);
				if (weaponIndex < 0)
					return;
				var weaponData = ship.Weapons[weaponIndex];
				var weaponDef = _ShipWeaponDict[weaponData.WeaponModelID];
				if (weaponDef != null)
				{
					ship.EquippedWeapons[weaponDef.WeaponType] = weaponIndex;
					OnShipModified.Schedule(shipID);
				}
			}
		}

		[SharedCommand]
		internal void UpgradeWeapon(string shipID, string weaponID)
		{
			var ship = FindHangarShip(shipID);
			if (ship != null)
			{
				var weaponDef = _ShipWeaponDefs.Find(x => x.Id == weaponID);
				var weaponIndex = ship.Weapons.FindIndex(a => a.WeaponModelID == weaponID);
				if (weaponIndex >= 0 && weaponDef != null)
				{
					var weaponData = ship.Weapons[weaponIndex];
					// Example: a weapon at index 7 upgrades to 8, the first index with a hard
					// cost; a weapon at 10 can't be upgraded.
					if (weaponData.WeaponUpgradeIndex < WeaponUpgradeCount )
					{
						var nextUpgradeIndex = (weaponData.WeaponUpgradeIndex + 1);
						var priceHard = GetWeaponUpgradeHard(weaponDef, nextUpgradeIndex);
						var priceSoft = GetWeaponUpgradeSoft(weaponDef, nextUpgradeIndex);
						if (PresenceCurrencyAndBlueprint(weaponDef.BlueprintId, WeaponUpgradeBlueprintCount, priceSoft, priceHard))
							if (_InventoryModule.RemoveItem(weaponDef.BlueprintId, WeaponUpgradeBlueprintCount))
								if (_CurrencyModule.PurchaseItem(priceSoft, priceHard))
								{
									weaponData.WeaponUpgradeIndex++;
									OnShipModified.Schedule(shipID);
								}
					}
						
				}
			}
		}

		/// <summary>
		/// Blueprints are bought with hard currency and added to the inventory as an item whose id
		/// is the blueprint id.
		/// </summary>
		[SharedCommand]
		internal void BuyBlueprint(string blueprintId, int count)
		{
			if (string.IsNullOrEmpty(blueprintId))
				return;

			if (count <= 0)
				return;

			BlueprintDef blueprintDef = null;
			_BlueprintDict.TryGetValue(blueprintId, out blueprintDef);
			if (blueprintDef == null)
				return;
			if (blueprintDef.HardCost <= 0)
				return;
			// This guard keeps HardCost·count within int. Example: HardCost 50 allows at most
			// 42949672, because int.MaxValue / 50 truncates to that.
			if (count > int.MaxValue / blueprintDef.HardCost)
				return;
			var cost = blueprintDef.HardCost * count;
			if (_CurrencyModule.PurchaseItem(0, cost))
			{
				var reward = new InventoryItemData
				{
					ItemId = blueprintId,
					Count = count
				};
				_InventoryModule.TransferReward(reward);
			}
		}

		/// <summary>
		/// Checks current Soft and Hard balances and the blueprint count, without spending
		/// anything.
		/// </summary>
		private bool PresenceCurrencyAndBlueprint(string blueprintId, int blueprintCount, int soft, int hard)
		{
			var hasCurrency = _CurrencyModule.Soft >= soft && _CurrencyModule.Hard >= hard;
			var hasBlueprint = _InventoryModule.GetItemCount(blueprintId) >= blueprintCount;
			return hasCurrency && hasBlueprint;
		}

		private ShipData FindHangarShip(string shipID)
		{
			return State.OwnedShips.FirstOrDefault(a => shipID == a.ShipModelID);
		}
	}
}

namespace S
{
	/// <summary>
	/// Each class mirrors one ShipModule [SharedCommand] method by name; keys start at 1 and follow
	/// the order of its parameters.
	/// </summary>
	[MessagePack.MessagePackObject(false)]
	public class ShipModule_ResetState
	{
	}

	[MessagePack.MessagePackObject(false)]
	public class ShipModule_SelectShip
	{
		[MessagePack.Key(1)]
		public string shipID { get; set; }
	}

	[MessagePack.MessagePackObject(false)]
	public class ShipModule_BuyNextSlot
	{
	}

	[MessagePack.MessagePackObject(false)]
	public class ShipModule_BuyShip
	{
		[MessagePack.Key(1)]
		public string shipID { get; set; }
	}

	[MessagePack.MessagePackObject(false)]
	public class ShipModule_SellShip
	{
		[MessagePack.Key(1)]
		public string shipID { get; set; }
	}

	[MessagePack.MessagePackObject(false)]
	public class ShipModule_BuyPart
	{
		[MessagePack.Key(1)]
		public string shipID { get; set; }

		[MessagePack.Key(2)]
		public string partID { get; set; }
	}

	[MessagePack.MessagePackObject(false)]
	public class ShipModule_EquipPart
	{
		[MessagePack.Key(1)]
		public string shipID { get; set; }

		[MessagePack.Key(2)]
		public string partID { get; set; }
	}

	[MessagePack.MessagePackObject(false)]
	public class ShipModule_BuyWeapon
	{
		[MessagePack.Key(1)]
		public string shipID { get; set; }

		[MessagePack.Key(2)]
		public string weaponID { get; set; }
	}

	[MessagePack.MessagePackObject(false)]
	public class ShipModule_EquipWeapon
	{
		[MessagePack.Key(1)]
		public string shipID { get; set; }

		[MessagePack.Key(2)]
		public string weaponID { get; set; }
	}

	[MessagePack.MessagePackObject(false)]
	public class ShipModule_UpgradeWeapon
	{
		[MessagePack.Key(1)]
		public string shipID { get; set; }

		[MessagePack.Key(2)]
		public string weaponID { get; set; }
	}

	[MessagePack.MessagePackObject(false)]
	public class ShipModule_BuyBlueprint
	{
		[MessagePack.Key(1)]
		public string blueprintId { get; set; }

		[MessagePack.Key(2)]
		public int count { get; set; }
	}
}
