/*
 * Tracks captain progression: the level, experience within the current level, earned and spent
 * skill points, and the depth of each skill taken. AddExperience turns experience into levels
 * using a linear threshold and grants one skill point per level. It also pays hard currency from
 * matching LevelUpRewardDefs through CurrencyModule. TakeSkill spends unused points to add or
 * deepen a skill, and the paid ResetSkills returns all spent points. Changes are announced through
 * the ScheduledAction events created in the constructor.
 */
using System.Collections.Generic;
using DraviBex.SharedLogicBase;
using S;
using UnityDI;

namespace DraviBex.SharedLogic.Modules
{
    [MessagePack.MessagePackObject(keyAsPropertyName: false)]
    public class CaptainModuleState
    {
        [MessagePack.Key(0)]
        public int CurrentLevel;
        [MessagePack.Key(1)]
        public int CurrentExperience;
        [MessagePack.Key(2)]
        public int SkillPoints;
        [MessagePack.Key(3)]
        public int UsedSkillPoints;
        /// <summary>
        /// Maps a skill id to its current depth; SkillPoints minus UsedSkillPoints is the pool that
        /// TakeSkill can spend.
        /// </summary>
        [MessagePack.Key(4)]
        public Dictionary<string, int> ActiveSkils;
    }

    [System.Serializable]
    public class CaptainSkillDef
    {
        public string Id;
        public int DepthMax;
        public int Cost;
        public int PreviewIndex;
    }

    [System.Serializable]
    public class LevelUpRewardDef
    {
        public int Level;
        public int Hard;
    }

    [System.Serializable]
    public class GraphLinkDef
    {
        public GraphType GraphType;
        public string GraphName;
        public string ParentId;
        public string ChildrenId;
    }

    public class CaptainModule : SharedLogicModule<CaptainModuleState>
    {
        [Dependency]
        [DraviBex.Serialization.GooglePageRef("LevelUpRewards")]
        List<LevelUpRewardDef> LevelUpRewards;
        [Dependency]
        [DraviBex.Serialization.GooglePageRef("CaptainSkills")]
        List<CaptainSkillDef> CaptainSkillDefs;
        /// <summary>
        /// TakeSkill looks skills up by id in this dictionary, not in the list.
        /// </summary>
        [Dependency]
        Dictionary<string, CaptainSkillDef> CaptainSkills;
        [Dependency]
        [DraviBex.Serialization.GooglePageRef("GraphLinks")]
        List<GraphLinkDef> GraphLinks;
        [Dependency]
        [DraviBex.Serialization.GooglePageRef("Buffs")]
        List<BuffDef> Buffs;

        public const int DefaultLevel = 1;
        public const int DefaultSkillPoints = 0;

        [Dependency]
        private InventoryModule _InventoryModule;
        
        [Dependency]
        private CurrencyModule _CurrencyModule;
        
        /// <summary>
        /// These are the coefficients of CalculateNextLevelExperience.
        /// </summary>
        private int K1 = 75;
        private int K2 = 150;

        /// <summary>
        /// The events are bound to ScheduledActionCaller here, so they exist before any state is
        /// created or commands run.
        /// </summary>
        public CaptainModule() 
        { 
            OnExperienceChanged = new ScheduledAction(ScheduledActionCaller);
            OnSkillsChanged = new ScheduledAction(ScheduledActionCaller);
            OnLevelChanged = new ScheduledAction(ScheduledActionCaller);
        }

        public ScheduledAction OnExperienceChanged;
        public ScheduledAction OnSkillsChanged;
        public ScheduledAction OnLevelChanged;

        public int Level => State.CurrentLevel;
        public int Experience => State.CurrentExperience;
        public int SkillPoints => State.SkillPoints;
        public int UsedSkillPoints => State.UsedSkillPoints;
        public int UnusedSkillPoints => State.SkillPoints - State.UsedSkillPoints;
        public int ResetSkillsSoftCost => 0;
        public int ResetSkillsHardCost => 100;
        /// <summary>
        /// Returns a clone, so callers cannot change skill depths without going through commands.
        /// </summary>
        public Dictionary<string, int> ActiveSkils => CloneMessagePackObject(State.ActiveSkils);

        /// <summary>
        /// Reset to default state
        /// </summary>
        public override void MakeDefaultState()
        {
            // UsedSkillPoints is left at its default of 0, so the unused pool starts equal to
            // DefaultSkillPoints.
            State = new CaptainModuleState
            {
                CurrentLevel = DefaultLevel,
                CurrentExperience = 0, 
                SkillPoints = DefaultSkillPoints,
                ActiveSkils = new Dictionary<string, int>()
            };
        }

        /// <summary>
        /// Resets State in the player SharedLogic
        /// </summary>
        [SharedCommand]
        internal void ResetState()
        {
            MakeDefaultState();
        }
      
        /// <summary>
        /// Сommand for buying the skill
        /// </summary>
        /// <param name="IdSkill">ID of the skill that the player want buy</param>
        [SharedCommand]
        internal void TakeSkill(string IdSkill)
        {
            var definition = CaptainSkills[IdSkill];

            if (definition == null)
                return;

            // A skill that is already taken gains one level of depth while it is below DepthMax; a
            // new skill starts at depth 1. Each step charges the full Cost again, and a skill
            // already at DepthMax is left unchanged.
            int depth = 0;
            if (State.ActiveSkils.TryGetValue(definition.Id, out depth) && depth < definition.DepthMax)
            {
                if (UseSkillPoints(definition.Cost))
                {
                    State.ActiveSkils[definition.Id]++;
                    OnSkillsChanged.Schedule();
                }
            }
            else if (!State.ActiveSkils.ContainsKey(definition.Id) && UseSkillPoints(definition.Cost))
            {
                State.ActiveSkils.Add(definition.Id, 1);
                OnSkillsChanged.Schedule();
            }
        }

        /// <summary>
        /// Сommand which resets the skills
        /// </summary>
        [SharedCommand]
        internal void ResetSkills()
        {
            // Costs 0 soft and 100 hard. On success every earned point becomes unused again and
            // all depths are cleared; the earned SkillPoints total is kept.
            if (_CurrencyModule.PurchaseItem(ResetSkillsSoftCost, ResetSkillsHardCost))
            {
                State.UsedSkillPoints = 0;
                State.ActiveSkils.Clear();
                OnSkillsChanged.Schedule();
            }
        }
      

        /// <summary>
        /// Negative values are ignored. The loop can cross several levels in one call: from level 1
        /// with 0 experience, adding 700 passes 300 to reach level 2 with 400 left, then passes 375
        /// to reach level 3 with 25 left.
        /// </summary>
        internal void AddExperience(int value)
        {
            if (value >= 0)
            {
                State.CurrentExperience += value;
                var NextLevelReq = CalculateNextLevelExperience(State.CurrentLevel);
                int hard = 0;
                while (State.CurrentExperience >= NextLevelReq)
                {
                    State.CurrentLevel++;
                    State.SkillPoints++;
                    // The leftover experience carries into the new level rather than being
                    // discarded.
                    State.CurrentExperience = System.Math.Max(0, State.CurrentExperience - NextLevelReq);
                    NextLevelReq = CalculateNextLevelExperience(State.CurrentLevel);
                    int lastCheckedLevel = -1;
                    // Every reward row whose Level equals the level just reached adds its Hard, so
                    // duplicate rows for one level add up; the total is paid once after the loop.
                    LevelUpRewards.ForEach(x =>
                    {
                        if(x.Level == State.CurrentLevel) 
                        {
                            hard += x.Hard;
                            lastCheckedLevel = x.Level;
                        }
                    });
                    // Scheduled once for each level gained, so a two-level jump raises the event
                    // twice.
                    OnLevelChanged.Schedule();
                }

                if (hard > 0)
                    _CurrencyModule.AddHard(hard);

                OnExperienceChanged.Schedule();
            }
        }

        private bool UseSkillPoints(int count)
        {
            // Rejects counts that are zero or negative and counts larger than the unused pool, so
            // a skill with Cost 0 cannot be taken.
            if (count <= 0 || (State.SkillPoints - State.UsedSkillPoints) < count)
                return false;

            State.UsedSkillPoints += count;
            return true;
        }

        private bool ReleaseSkillPoints(int count)
        {
            if (count <= 0 || State.UsedSkillPoints < count)
                return false;
            
            State.UsedSkillPoints -= count;
            return true;
        }

        /// <summary>
        /// The threshold to leave level n is (n + 1) × 75 + 150, so level 1 needs 300 and level 2
        /// needs 375.
        /// </summary>
        public int CalculateNextLevelExperience(int currentLevel) 
        {
            return (currentLevel + 1) * K1 + K2;
        }  
    }
}

namespace S
{
    [MessagePack.MessagePackObject(keyAsPropertyName: false)]
    public class CaptainModule_ResetState
    {
    }

    /// <summary>
    /// Payload of the TakeSkill command; key 1 carries the skill id.
    /// </summary>
    [MessagePack.MessagePackObject(keyAsPropertyName: false)]
    public class CaptainModule_TakeSkill
    {
        [MessagePack.Key(1)]
        public string IdSkill { get; set; }
    }

    [MessagePack.MessagePackObject(keyAsPropertyName: false)]
    public class CaptainModule_ResetSkills
    {
    }
}
