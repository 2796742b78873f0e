/*
 * Holds the player's soft and hard balances, which start at 5000 soft and 150 hard. The add and
 * spend methods ignore amounts that are zero or negative and schedule a change event. PurchaseItem
 * first checks both amounts against the balances with CheckCurrency and only then spends, so a
 * purchase takes both currencies or neither. CheckBalance raises OnOutOfMoney when soft is at or
 * below zero.
 */
using DraviBex.SharedLogicBase;
using S;

namespace DraviBex.SharedLogic.Modules
{
    /// <summary>
    /// Hard and Soft use keys 0 and 2; saved state depends on these exact numbers.
    /// </summary>
    [MessagePack.MessagePackObject(keyAsPropertyName:false)]
    public class CurrencyModuleState
    {
        [MessagePack.Key(0)]
        public int Hard { get; set; }
        [MessagePack.Key(2)]
        public int Soft { get; set; }
    }
    
    public class CurrencyModule : SharedLogicModule<CurrencyModuleState>
    {
        public ScheduledAction<CurrencyType, int> OnSpentInapp;
        public ScheduledAction<CurrencyType, int> OnBuyMoneyPackage;
        
        public ScheduledAction OnSoftChanged;
        public ScheduledAction OnHardChanged;
        public ScheduledAction OnOutOfMoney;

        public CurrencyModule() 
        { 
            OnSpentInapp = new ScheduledAction<CurrencyType, int>(ScheduledActionCaller);
            OnBuyMoneyPackage = new ScheduledAction<CurrencyType, int>(ScheduledActionCaller);
            
            OnSoftChanged = new ScheduledAction(ScheduledActionCaller);
            OnHardChanged = new ScheduledAction(ScheduledActionCaller);
            OnOutOfMoney = new ScheduledAction(ScheduledActionCaller);
        }

        public int Soft => State.Soft;
        public int Hard => State.Hard;

        public override void MakeDefaultState()
        {
            State = new CurrencyModuleState
            {
                Hard = 150,
                Soft = 5000
            };
        }

        /// <summary>
        /// Rejects negative amounts and amounts above the balance; zero always passes, so
        /// PurchaseItem(0, 100) needs only 100 hard.
        /// </summary>
        public bool CheckCurrency(int soft, int hard)
        {
            if (hard < 0)
                return false;

            if (soft < 0)
                return false;

            if (hard > State.Hard)
                return false;

            if (soft > State.Soft)
                return false;

            return true;
        }

        [SharedCommand]
        internal void ResetState()
        {
            MakeDefaultState();
        }

        [SharedCommand]
        internal void CheckBalance()
        {
            if(State.Soft <= 0)
            {
                OnOutOfMoney.Schedule();
            }
        }

        internal void AddSoft(int soft)
        {
            if (soft <= 0)
                return;

            State.Soft += soft;
            OnSoftChanged.Schedule();
        }

        internal void SpendSoft(int soft)
        {
            if (soft <= 0)
                return;

            // The balance is floored at 0 rather than going negative, and the change event is
            // still scheduled.
            State.Soft -= soft;
            if (State.Soft < 0) State.Soft = 0;
            OnSoftChanged.Schedule();
        }

        internal void AddHard(int hard)
        {
            if (hard <= 0)
                return;

            State.Hard += hard;
            OnHardChanged.Schedule();
        }

        internal void SpendHard(int hard)
        {
            if (hard <= 0)
                return;

            State.Hard -= hard;
            if (State.Hard < 0) State.Hard = 0;
            OnHardChanged.Schedule();
        }

        internal bool PurchaseItem(int soft, int hard)
        {
            if (!CheckCurrency(soft, hard))
                return false;

            // Hard is spent before soft, and a zero amount returns early without an event:
            // PurchaseItem(0, 100) with 150 hard leaves 50 hard and schedules only OnHardChanged.
            SpendHard(hard);
            SpendSoft(soft);
            return true;
        }
    }
}

namespace S
{
    /// <summary>
    /// Payload of the ResetState command; it has no arguments.
    /// </summary>
    [MessagePack.MessagePackObject(keyAsPropertyName: false)]
    public class CurrencyModule_ResetState
    {
    }

    [MessagePack.MessagePackObject(keyAsPropertyName: false)]
    public class CurrencyModule_CheckBalance
    {
    }
}
