using System;
using System.Collections.Generic;
using DraviBex.SharedLogicBase;
using UnityDI;

namespace DraviBex.SharedLogic.Modules
{
    [MessagePack.MessagePackObject(keyAsPropertyName: false)]
    public class DailyBonusModuleState
    {
        [MessagePack.Key(0)]
        public string CurrentDailyBonus;
        [MessagePack.Key(1)]
        public int CurrentStep;
        [MessagePack.Key(2)]
        public long StepTimeOfEnd;
    }

    /// <summary>
    /// The reward of one step (day) of a daily bonus.
    /// </summary>
    [System.Serializable]
    public class DailyBonusRewardDef
    {
        public string DailyBonusId;
        public int Step;
        public string ItemId;
        public int ItemCount;
    }

    /// <summary>
    /// A daily bonus that can be started, with the chance Weight / (sum of the weights).
    /// </summary>
    [System.Serializable]
    public class DailyBonusPoolDef
    {
        public string DailyBonusId;
        public float Weight;
    }

    public class DailyBonusModule : SharedLogicModule<DailyBonusModuleState>
    {
        [Dependency]
        [DraviBex.Serialization.GooglePageRef("DailyBonusRewards")]
        private List<DailyBonusRewardDef> _DailyBonusRewardDefs;
        [Dependency]
        [DraviBex.Serialization.GooglePageRef("DailyBonusPools")]
        private List<DailyBonusPoolDef> _DailyBonusPoolDefs;

        [Dependency]
        private InventoryModule _InventoryModule;
        [Dependency]
        private DWRandomModule _RandomModule;

        private static readonly TimeSpan _StepDuration = TimeSpan.FromDays(1);

        public ScheduledAction OnStepChanged;

        public DailyBonusModule()
        {
            OnStepChanged = new ScheduledAction(ScheduledActionCaller);
        }

        /// <summary>
        /// Id of the running bonus; null or empty when none has started.
        /// </summary>
        public string CurrentDailyBonus => State.CurrentDailyBonus;
        /// <summary>
        /// The step whose reward is claimed next; below 0 when no bonus runs.
        /// </summary>
        public int CurrentStep => State.CurrentStep;
        /// <summary>
        /// UTC ticks from which the current step's reward can be claimed.
        /// </summary>
        public long StepTimeOfEnd => State.StepTimeOfEnd;

        public override void MakeDefaultState()
        {
            State = new DailyBonusModuleState { CurrentStep = -1 };
        }

        /// <summary>
        /// Without a running bonus, starts one whose first step can be claimed at once. Otherwise,
        /// once the step has ended, grants its reward and moves to the next step, which ends a day
        /// later; after the last step the next bonus starts there.
        /// </summary>
        [SharedCommand]
        internal void CompleteStep()
        {
            if (string.IsNullOrEmpty(State.CurrentDailyBonus) || State.CurrentStep < 0)
            {
                StartDailyBonus(CommandTimestamp.Ticks);
                return;
            }

            if (State.StepTimeOfEnd >= CommandTimestamp.Ticks)
                return;

            var reward = FindReward(State.CurrentDailyBonus, State.CurrentStep);
            if (reward != null)
                _InventoryModule.TransferReward(new InventoryItemData { ItemId = reward.ItemId, Count = reward.ItemCount });

            var nextStepTimeOfEnd = (CommandTimestamp + _StepDuration).Ticks;
            if (FindReward(State.CurrentDailyBonus, State.CurrentStep + 1) != null)
            {
                State.CurrentStep++;
                State.StepTimeOfEnd = nextStepTimeOfEnd;
                OnStepChanged.Schedule();
            }
            else
            {
                StartDailyBonus(nextStepTimeOfEnd);
            }
        }

        private void StartDailyBonus(long stepTimeOfEnd)
        {
            var poolDef = _RandomModule.ChooseByRandom(_DailyBonusPoolDefs, a => a.Weight);
            if (poolDef == null)
                return;

            // Steps are numbered as the reward definitions number them; the bonus starts at the
            // lowest.
            var firstStep = -1;
            foreach (var rewardDef in _DailyBonusRewardDefs)
                if (rewardDef.DailyBonusId == poolDef.DailyBonusId && (firstStep < 0 || rewardDef.Step < firstStep))
                    firstStep = rewardDef.Step;

            State.CurrentDailyBonus = poolDef.DailyBonusId;
            State.CurrentStep = firstStep;
            State.StepTimeOfEnd = stepTimeOfEnd;
            OnStepChanged.Schedule();
        }

        private DailyBonusRewardDef FindReward(string dailyBonusId, int step)
        {
            return _DailyBonusRewardDefs.Find(a => a.DailyBonusId == dailyBonusId && a.Step == step);
        }
    }
}

namespace S
{
    [MessagePack.MessagePackObject(keyAsPropertyName: false)]
    public class DailyBonusModule_CompleteStep
    {
    }
}
