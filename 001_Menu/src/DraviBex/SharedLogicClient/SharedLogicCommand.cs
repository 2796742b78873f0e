/*
 * Turns typed calls into serialized shared-logic commands. Each static method in the nested module
 * classes fills an S command object with its arguments and serializes it with MessagePack into the
 * CommandData bytes of an S.CommandContainer tagged with a fixed integer CommandId. It then
 * serializes that container again and hands the bytes to one lazily resolved CommandProcessor.
 * Methods without a return value call ExecuteCommand<object> and drop its result; the three that
 * return a value ask ExecuteCommand for that type instead. The only shared state is the cached
 * processor, which ContainerHolder.Container must be able to resolve before the first command is
 * sent.
 */
using MessagePack;
using DraviBex.SharedLogic;
using DraviBex.SharedLogic.Modules;
using S;
using System;
using System.Collections.Generic;
using UnityDI;
using UnityEngine;

namespace DraviBex.SharedLogicClient
{
    /// <summary>
    /// Holds the command ids, the cached processor and one nested class per module. The nested
    /// classes keep no state of their own and reach the outer class's private constants and
    /// processor property, which C# allows from nested types.
    /// </summary>
    public class SharedLogicCommand
    {
        /// <summary>
        /// There are twenty-four ids, one per wrapper method below, each used exactly once and all
        /// distinct, so every container tag names one command. A method's constant and the S
        /// command type it builds must stay paired, because nothing else in this class links them.
        /// </summary>
        private const int AccountInfoModule_ResetState_COMMAND_ID = -1528225253;
		
        private const int AccountInfoModule_SetUsername_COMMAND_ID = -28088123;
		
        private const int BattleRewardModule_CalculateBattleReward_COMMAND_ID = -1109543159;
		
        private const int BattleRewardModule_TransferBattleReward_COMMAND_ID = 333253238;
		
        private const int CaptainModule_ResetState_COMMAND_ID = 64943745;
		
        private const int CaptainModule_TakeSkill_COMMAND_ID = 401328928;
		
        private const int CaptainModule_ResetSkills_COMMAND_ID = -1539257445;
		
        private const int ChestModule_PurchaseChest_COMMAND_ID = 741759888;
		
        private const int ChestModule_OpenChest_COMMAND_ID = 860387609;
		
        private const int CurrencyModule_ResetState_COMMAND_ID = -2029629335;
		
        private const int CurrencyModule_CheckBalance_COMMAND_ID = -704830226;
		
        private const int DailyBonusModule_CompleteStep_COMMAND_ID = 112097644;
		
        private const int ShipModule_ResetState_COMMAND_ID = -346302493;
		
        private const int ShipModule_SelectShip_COMMAND_ID = 1921710602;
		
        private const int ShipModule_BuyNextSlot_COMMAND_ID = -1527758757;
		
        private const int ShipModule_BuyShip_COMMAND_ID = 1676851261;
		
        private const int ShipModule_SellShip_COMMAND_ID = -589287590;
		
        private const int ShipModule_BuyPart_COMMAND_ID = 688323468;
		
        private const int ShipModule_EquipPart_COMMAND_ID = 395929135;
		
        private const int ShipModule_BuyWeapon_COMMAND_ID = -1486886637;
		
        private const int ShipModule_EquipWeapon_COMMAND_ID = 989003557;
		
        private const int ShipModule_UpgradeWeapon_COMMAND_ID = 17658294;
		
        private const int ShipModule_BuyBlueprint_COMMAND_ID = -528832830;
		
        private const int ShopModule_PurchaseProduct_COMMAND_ID = 1461463079;
		
        /// <summary>
        /// Static backing field, so after the first resolve one processor instance serves every
        /// command method in every nested class.
        /// </summary>
        private static CommandProcessor _commandProcessor;
        
        /// <summary>
        /// Resolves CommandProcessor from the UnityDI container on first access and returns the
        /// cached instance afterwards. The check is against null, so a null result from Resolve is
        /// not cached and resolving is tried again on the next access.
        /// </summary>
        private static CommandProcessor CommandProcessor
        {
            get
            {
                if (_commandProcessor == null)
                {
                    _commandProcessor = ContainerHolder.Container.Resolve<CommandProcessor>();
                }

                return _commandProcessor;
            }
        }
        
		        /// <summary>
		        /// Wrappers for the account info commands; like every nested class here it has only
		        /// static methods and no fields.
		        /// </summary>
		        public class AccountInfoModule
        {
            [DraviBex.SharedLogicBase.SharedCommand("")]
        	public static void ResetState()
            {
				// A fresh container and a fresh command are built on every call, so nothing from
				// an earlier call can leak into this payload.
				S.CommandContainer commandContainer = new S.CommandContainer();
				S.AccountInfoModule_ResetState command = new S.AccountInfoModule_ResetState();
				
				
				// Tag and payload must both be set before the container is serialized two steps
				// below, since serialization captures their values at that moment.
				commandContainer.CommandId = SharedLogicCommand.AccountInfoModule_ResetState_COMMAND_ID;
                // The command is serialized on its own first, so CommandData holds bytes rather
                // than the command object. The container is then serialized around those bytes,
                // giving two MessagePack layers.
                commandContainer.CommandData = MessagePackSerializer.Serialize(command);
				
				// These outer bytes are what the processor receives; the inner command is
				// reachable only by reading CommandData out of them.
				byte[] serializedCommand = MessagePackSerializer.Serialize(commandContainer);
				// object is the result type because this command returns nothing to the caller;
				// the value is discarded, and null is passed as the second argument.
				CommandProcessor.ExecuteCommand<object>(serializedCommand, null);
			}
            
            /// <summary>
            /// Both arguments are copied into the command before serializing; a null username is
            /// not checked here and goes into the payload as it is.
            /// </summary>
            [DraviBex.SharedLogicBase.SharedCommand("")]
        	public static void SetUsername(System.String username, System.Boolean playerAction)
            {
				S.CommandContainer commandContainer = new S.CommandContainer();
				S.AccountInfoModule_SetUsername command = new S.AccountInfoModule_SetUsername();
				command.username = username;
				command.playerAction = playerAction;
				
				commandContainer.CommandId = SharedLogicCommand.AccountInfoModule_SetUsername_COMMAND_ID;
                commandContainer.CommandData = MessagePackSerializer.Serialize(command);
				
				// Same two-layer serialization as ResetState; only the command type, the copied
				// fields and the id differ.
				byte[] serializedCommand = MessagePackSerializer.Serialize(commandContainer);
				CommandProcessor.ExecuteCommand<object>(serializedCommand, null);
			}
            
        }
        
        
        
        
        
        
        
        
        
		        /// <summary>
		        /// Wrappers for the battle reward commands; CalculateBattleReward is one of only
		        /// three methods in this class that return the processor's result.
		        /// </summary>
		        public class BattleRewardModule
        {
            /// <summary>
            /// battleResult is assigned to the command and serialized in this call, so the bytes
            /// reflect its state at this moment only.
            /// </summary>
            [DraviBex.SharedLogicBase.SharedCommand("")]
        	public static System.Decimal CalculateBattleReward(CommonProtocol.BattleResultData battleResult)
            {
				S.CommandContainer commandContainer = new S.CommandContainer();
				S.BattleRewardModule_CalculateBattleReward command = new S.BattleRewardModule_CalculateBattleReward();
				command.battleResult = battleResult;
				
				commandContainer.CommandId = SharedLogicCommand.BattleRewardModule_CalculateBattleReward_COMMAND_ID;
                commandContainer.CommandData = MessagePackSerializer.Serialize(command);
				
				byte[] serializedCommand = MessagePackSerializer.Serialize(commandContainer);
				// ExecuteCommand<System.Decimal> supplies the amount, and it is returned without
				// conversion or rounding here.
				return CommandProcessor.ExecuteCommand<System.Decimal>(serializedCommand, null);
			}
            
            /// <summary>
            /// Takes no arguments, so the payload is just the serialized empty command; its id
            /// alone tells it apart from CalculateBattleReward.
            /// </summary>
            [DraviBex.SharedLogicBase.SharedCommand("")]
        	public static void TransferBattleReward()
            {
				S.CommandContainer commandContainer = new S.CommandContainer();
				S.BattleRewardModule_TransferBattleReward command = new S.BattleRewardModule_TransferBattleReward();
				
				
				// Tagged with the transfer id rather than the calculate id; sharing the module
				// class does not share the tag.
				commandContainer.CommandId = SharedLogicCommand.BattleRewardModule_TransferBattleReward_COMMAND_ID;
                commandContainer.CommandData = MessagePackSerializer.Serialize(command);
				
				byte[] serializedCommand = MessagePackSerializer.Serialize(commandContainer);
				CommandProcessor.ExecuteCommand<object>(serializedCommand, null);
			}
            
        }
        
		        /// <summary>
		        /// Wrappers for the captain commands; all three return nothing to the caller.
		        /// </summary>
		        public class CaptainModule
        {
            [DraviBex.SharedLogicBase.SharedCommand("")]
        	public static void ResetState()
            {
				S.CommandContainer commandContainer = new S.CommandContainer();
				S.CaptainModule_ResetState command = new S.CaptainModule_ResetState();
				
				
				commandContainer.CommandId = SharedLogicCommand.CaptainModule_ResetState_COMMAND_ID;
                commandContainer.CommandData = MessagePackSerializer.Serialize(command);
				
				byte[] serializedCommand = MessagePackSerializer.Serialize(commandContainer);
				CommandProcessor.ExecuteCommand<object>(serializedCommand, null);
			}
            
            /// <summary>
            /// IdSkill is copied unchanged into the command field of the same name; an empty or
            /// unknown id is not rejected here.
            /// </summary>
            [DraviBex.SharedLogicBase.SharedCommand("")]
        	public static void TakeSkill(System.String IdSkill)
            {
				S.CommandContainer commandContainer = new S.CommandContainer();
				S.CaptainModule_TakeSkill command = new S.CaptainModule_TakeSkill();
				command.IdSkill = IdSkill;
				
				commandContainer.CommandId = SharedLogicCommand.CaptainModule_TakeSkill_COMMAND_ID;
                commandContainer.CommandData = MessagePackSerializer.Serialize(command);
				
				byte[] serializedCommand = MessagePackSerializer.Serialize(commandContainer);
				CommandProcessor.ExecuteCommand<object>(serializedCommand, null);
			}
            
            /// <summary>
            /// Same empty-payload shape as ResetState in this class; only the id constant differs,
            /// so swapping the two constants would send each command under the other's tag.
            /// </summary>
            [DraviBex.SharedLogicBase.SharedCommand("")]
        	public static void ResetSkills()
            {
				S.CommandContainer commandContainer = new S.CommandContainer();
				S.CaptainModule_ResetSkills command = new S.CaptainModule_ResetSkills();
				
				
				commandContainer.CommandId = SharedLogicCommand.CaptainModule_ResetSkills_COMMAND_ID;
                commandContainer.CommandData = MessagePackSerializer.Serialize(command);
				
				byte[] serializedCommand = MessagePackSerializer.Serialize(commandContainer);
				CommandProcessor.ExecuteCommand<object>(serializedCommand, null);
			}
            
        }
        
		        /// <summary>
		        /// Wrappers for the chest commands; both return the processor's result instead of
		        /// discarding it.
		        /// </summary>
		        public class ChestModule
        {
            /// <summary>
            /// chestId is sent unchecked, and the Boolean is whatever ExecuteCommand yields for
            /// this command type.
            /// </summary>
            [DraviBex.SharedLogicBase.SharedCommand("")]
        	public static System.Boolean PurchaseChest(System.String chestId)
            {
				S.CommandContainer commandContainer = new S.CommandContainer();
				S.ChestModule_PurchaseChest command = new S.ChestModule_PurchaseChest();
				command.chestId = chestId;
				
				commandContainer.CommandId = SharedLogicCommand.ChestModule_PurchaseChest_COMMAND_ID;
                commandContainer.CommandData = MessagePackSerializer.Serialize(command);
				
				byte[] serializedCommand = MessagePackSerializer.Serialize(commandContainer);
				// The result type given here must match what the processor produces for this id,
				// since the wrapper only relays it.
				return CommandProcessor.ExecuteCommand<System.Boolean>(serializedCommand, null);
			}
            
            /// <summary>
            /// Same chestId field as PurchaseChest but a different command type and id, so the same
            /// string can be sent to either command.
            /// </summary>
            [DraviBex.SharedLogicBase.SharedCommand("")]
        	public static System.Collections.Generic.List<DraviBex.SharedLogic.Modules.InventoryItemData> OpenChest(System.String chestId)
            {
				S.CommandContainer commandContainer = new S.CommandContainer();
				S.ChestModule_OpenChest command = new S.ChestModule_OpenChest();
				command.chestId = chestId;
				
				commandContainer.CommandId = SharedLogicCommand.ChestModule_OpenChest_COMMAND_ID;
                commandContainer.CommandData = MessagePackSerializer.Serialize(command);
				
				byte[] serializedCommand = MessagePackSerializer.Serialize(commandContainer);
				// The list from the processor is handed straight back, with no check here for null
				// or empty.
				return CommandProcessor.ExecuteCommand<System.Collections.Generic.List<DraviBex.SharedLogic.Modules.InventoryItemData>>(serializedCommand, null);
			}
            
        }
        
		        /// <summary>
		        /// Wrappers for the currency commands; neither takes arguments, so both payloads
		        /// are empty commands told apart only by id.
		        /// </summary>
		        public class CurrencyModule
        {
            [DraviBex.SharedLogicBase.SharedCommand("")]
        	public static void ResetState()
            {
				S.CommandContainer commandContainer = new S.CommandContainer();
				S.CurrencyModule_ResetState command = new S.CurrencyModule_ResetState();
				
				
				commandContainer.CommandId = SharedLogicCommand.CurrencyModule_ResetState_COMMAND_ID;
                commandContainer.CommandData = MessagePackSerializer.Serialize(command);
				
				byte[] serializedCommand = MessagePackSerializer.Serialize(commandContainer);
				CommandProcessor.ExecuteCommand<object>(serializedCommand, null);
			}
            
            /// <summary>
            /// Void here even though a command runs; any result from ExecuteCommand&lt;object&gt;
            /// is dropped.
            /// </summary>
            [DraviBex.SharedLogicBase.SharedCommand("")]
        	public static void CheckBalance()
            {
				S.CommandContainer commandContainer = new S.CommandContainer();
				S.CurrencyModule_CheckBalance command = new S.CurrencyModule_CheckBalance();
				
				
				commandContainer.CommandId = SharedLogicCommand.CurrencyModule_CheckBalance_COMMAND_ID;
                commandContainer.CommandData = MessagePackSerializer.Serialize(command);
				
				byte[] serializedCommand = MessagePackSerializer.Serialize(commandContainer);
				CommandProcessor.ExecuteCommand<object>(serializedCommand, null);
			}
            
        }
        
		        /// <summary>
		        /// Single wrapper for the daily bonus command, with no arguments and no result.
		        /// </summary>
		        public class DailyBonusModule
        {
            /// <summary>
            /// The payload carries no step number; the command type and id are the only data sent.
            /// </summary>
            [DraviBex.SharedLogicBase.SharedCommand("")]
        	public static void CompleteStep()
            {
				S.CommandContainer commandContainer = new S.CommandContainer();
				S.DailyBonusModule_CompleteStep command = new S.DailyBonusModule_CompleteStep();
				
				
				commandContainer.CommandId = SharedLogicCommand.DailyBonusModule_CompleteStep_COMMAND_ID;
                commandContainer.CommandData = MessagePackSerializer.Serialize(command);
				
				byte[] serializedCommand = MessagePackSerializer.Serialize(commandContainer);
				CommandProcessor.ExecuteCommand<object>(serializedCommand, null);
			}
            
        }
        
        
        
		        /// <summary>
		        /// Wrappers for the ship commands, the largest group; every method here returns
		        /// nothing and differs only in command type, id and copied fields.
		        /// </summary>
		        public class ShipModule
        {
            /// <summary>
            /// Same empty-payload reset pattern as the other modules, under the ship reset id.
            /// </summary>
            [DraviBex.SharedLogicBase.SharedCommand("")]
        	public static void ResetState()
            {
				S.CommandContainer commandContainer = new S.CommandContainer();
				S.ShipModule_ResetState command = new S.ShipModule_ResetState();
				
				
				commandContainer.CommandId = SharedLogicCommand.ShipModule_ResetState_COMMAND_ID;
                commandContainer.CommandData = MessagePackSerializer.Serialize(command);
				
				byte[] serializedCommand = MessagePackSerializer.Serialize(commandContainer);
				CommandProcessor.ExecuteCommand<object>(serializedCommand, null);
			}
            
            /// <summary>
            /// SelectShip, BuyShip and SellShip each copy a single shipID; only the command type
            /// and id decide which action is sent.
            /// </summary>
            [DraviBex.SharedLogicBase.SharedCommand("")]
        	public static void SelectShip(System.String shipID)
            {
				S.CommandContainer commandContainer = new S.CommandContainer();
				S.ShipModule_SelectShip command = new S.ShipModule_SelectShip();
				command.shipID = shipID;
				
				commandContainer.CommandId = SharedLogicCommand.ShipModule_SelectShip_COMMAND_ID;
                commandContainer.CommandData = MessagePackSerializer.Serialize(command);
				
				byte[] serializedCommand = MessagePackSerializer.Serialize(commandContainer);
				CommandProcessor.ExecuteCommand<object>(serializedCommand, null);
			}
            
            /// <summary>
            /// No arguments, so the payload names no slot; the command type and id are all the data
            /// sent.
            /// </summary>
            [DraviBex.SharedLogicBase.SharedCommand("")]
        	public static void BuyNextSlot()
            {
				S.CommandContainer commandContainer = new S.CommandContainer();
				S.ShipModule_BuyNextSlot command = new S.ShipModule_BuyNextSlot();
				
				
				commandContainer.CommandId = SharedLogicCommand.ShipModule_BuyNextSlot_COMMAND_ID;
                commandContainer.CommandData = MessagePackSerializer.Serialize(command);
				
				byte[] serializedCommand = MessagePackSerializer.Serialize(commandContainer);
				CommandProcessor.ExecuteCommand<object>(serializedCommand, null);
			}
            
            /// <summary>
            /// The shipID is copied as given; BuyShip and SellShip build identical-looking payloads
            /// apart from their type and tag.
            /// </summary>
            [DraviBex.SharedLogicBase.SharedCommand("")]
        	public static void BuyShip(System.String shipID)
            {
				S.CommandContainer commandContainer = new S.CommandContainer();
				S.ShipModule_BuyShip command = new S.ShipModule_BuyShip();
				command.shipID = shipID;
				
				commandContainer.CommandId = SharedLogicCommand.ShipModule_BuyShip_COMMAND_ID;
                commandContainer.CommandData = MessagePackSerializer.Serialize(command);
				
				byte[] serializedCommand = MessagePackSerializer.Serialize(commandContainer);
				CommandProcessor.ExecuteCommand<object>(serializedCommand, null);
			}
            
            [DraviBex.SharedLogicBase.SharedCommand("")]
        	public static void SellShip(System.String shipID)
            {
				S.CommandContainer commandContainer = new S.CommandContainer();
				S.ShipModule_SellShip command = new S.ShipModule_SellShip();
				command.shipID = shipID;
				
				commandContainer.CommandId = SharedLogicCommand.ShipModule_SellShip_COMMAND_ID;
                commandContainer.CommandData = MessagePackSerializer.Serialize(command);
				
				byte[] serializedCommand = MessagePackSerializer.Serialize(commandContainer);
				CommandProcessor.ExecuteCommand<object>(serializedCommand, null);
			}
            
            /// <summary>
            /// BuyPart and EquipPart both take two strings, ship first and then part; swapping them
            /// at a call site still compiles but puts each id in the other's field.
            /// </summary>
            [DraviBex.SharedLogicBase.SharedCommand("")]
        	public static void BuyPart(System.String shipID, System.String partID)
            {
				S.CommandContainer commandContainer = new S.CommandContainer();
				S.ShipModule_BuyPart command = new S.ShipModule_BuyPart();
				command.shipID = shipID;
				command.partID = partID;
				
				commandContainer.CommandId = SharedLogicCommand.ShipModule_BuyPart_COMMAND_ID;
                commandContainer.CommandData = MessagePackSerializer.Serialize(command);
				
				byte[] serializedCommand = MessagePackSerializer.Serialize(commandContainer);
				CommandProcessor.ExecuteCommand<object>(serializedCommand, null);
			}
            
            /// <summary>
            /// Same ship-then-part order as BuyPart, with its own command type and id.
            /// </summary>
            [DraviBex.SharedLogicBase.SharedCommand("")]
        	public static void EquipPart(System.String shipID, System.String partID)
            {
				S.CommandContainer commandContainer = new S.CommandContainer();
				S.ShipModule_EquipPart command = new S.ShipModule_EquipPart();
				command.shipID = shipID;
				command.partID = partID;
				
				commandContainer.CommandId = SharedLogicCommand.ShipModule_EquipPart_COMMAND_ID;
                commandContainer.CommandData = MessagePackSerializer.Serialize(command);
				
				byte[] serializedCommand = MessagePackSerializer.Serialize(commandContainer);
				CommandProcessor.ExecuteCommand<object>(serializedCommand, null);
			}
            
            /// <summary>
            /// BuyWeapon, EquipWeapon and UpgradeWeapon share the shipID and weaponID pair in that
            /// order; only the command type and id select the action.
            /// </summary>
            [DraviBex.SharedLogicBase.SharedCommand("")]
        	public static void BuyWeapon(System.String shipID, System.String weaponID)
            {
				S.CommandContainer commandContainer = new S.CommandContainer();
				S.ShipModule_BuyWeapon command = new S.ShipModule_BuyWeapon();
				command.shipID = shipID;
				command.weaponID = weaponID;
				
				commandContainer.CommandId = SharedLogicCommand.ShipModule_BuyWeapon_COMMAND_ID;
                commandContainer.CommandData = MessagePackSerializer.Serialize(command);
				
				byte[] serializedCommand = MessagePackSerializer.Serialize(commandContainer);
				CommandProcessor.ExecuteCommand<object>(serializedCommand, null);
			}
            
            /// <summary>
            /// Same shipID and weaponID fields as BuyWeapon, tagged with the equip id.
            /// </summary>
            [DraviBex.SharedLogicBase.SharedCommand("")]
        	public static void EquipWeapon(System.String shipID, System.String weaponID)
            {
				S.CommandContainer commandContainer = new S.CommandContainer();
				S.ShipModule_EquipWeapon command = new S.ShipModule_EquipWeapon();
				command.shipID = shipID;
				command.weaponID = weaponID;
				
				commandContainer.CommandId = SharedLogicCommand.ShipModule_EquipWeapon_COMMAND_ID;
                commandContainer.CommandData = MessagePackSerializer.Serialize(command);
				
				byte[] serializedCommand = MessagePackSerializer.Serialize(commandContainer);
				CommandProcessor.ExecuteCommand<object>(serializedCommand, null);
			}
            
            /// <summary>
            /// Same field pair again, tagged with the upgrade id; the wrapper does not check that
            /// the weapon belongs to the ship.
            /// </summary>
            [DraviBex.SharedLogicBase.SharedCommand("")]
        	public static void UpgradeWeapon(System.String shipID, System.String weaponID)
            {
				S.CommandContainer commandContainer = new S.CommandContainer();
				S.ShipModule_UpgradeWeapon command = new S.ShipModule_UpgradeWeapon();
				command.shipID = shipID;
				command.weaponID = weaponID;
				
				commandContainer.CommandId = SharedLogicCommand.ShipModule_UpgradeWeapon_COMMAND_ID;
                commandContainer.CommandData = MessagePackSerializer.Serialize(command);
				
				byte[] serializedCommand = MessagePackSerializer.Serialize(commandContainer);
				CommandProcessor.ExecuteCommand<object>(serializedCommand, null);
			}
            
            /// <summary>
            /// The count is copied as given: BuyBlueprint("bp", 3) sends blueprintId "bp" and count
            /// 3, and zero or negative counts are not rejected here.
            /// </summary>
            [DraviBex.SharedLogicBase.SharedCommand("")]
        	public static void BuyBlueprint(System.String blueprintId, System.Int32 count)
            {
				S.CommandContainer commandContainer = new S.CommandContainer();
				S.ShipModule_BuyBlueprint command = new S.ShipModule_BuyBlueprint();
				command.blueprintId = blueprintId;
				command.count = count;
				
				commandContainer.CommandId = SharedLogicCommand.ShipModule_BuyBlueprint_COMMAND_ID;
                commandContainer.CommandData = MessagePackSerializer.Serialize(command);
				
				byte[] serializedCommand = MessagePackSerializer.Serialize(commandContainer);
				CommandProcessor.ExecuteCommand<object>(serializedCommand, null);
			}
            
        }
        
		        /// <summary>
		        /// Wrapper for the shop purchase command.
		        /// </summary>
		        public class ShopModule
        {
            /// <summary>
            /// productId is passed through unchecked, and the caller gets no purchase outcome back.
            /// </summary>
            [DraviBex.SharedLogicBase.SharedCommand("")]
        	public static void PurchaseProduct(System.String productId)
            {
				S.CommandContainer commandContainer = new S.CommandContainer();
				S.ShopModule_PurchaseProduct command = new S.ShopModule_PurchaseProduct();
				command.productId = productId;
				
				commandContainer.CommandId = SharedLogicCommand.ShopModule_PurchaseProduct_COMMAND_ID;
                commandContainer.CommandData = MessagePackSerializer.Serialize(command);
				
				byte[] serializedCommand = MessagePackSerializer.Serialize(commandContainer);
				// ExecuteCommand<object>'s result is discarded here, unlike PurchaseChest, which
				// returns its Boolean.
				CommandProcessor.ExecuteCommand<object>(serializedCommand, null);
			}
            
        }
        
    }
}
