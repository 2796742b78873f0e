using System;
using System.Collections.Generic;
using DraviBex.SharedLogicBase;
using UnityDI;

namespace DraviBex.SharedLogic.Modules
{
    [MessagePack.MessagePackObject(keyAsPropertyName: false)]
    public class DWRandomModuleState
    {
        [MessagePack.Key(0)]
        public uint Seed;
    }

    /// <summary>
    /// The shared logic's only source of chance. The server replays every command, so the draws
    /// must come out the same there: they come from a seed kept in the state, which starts from
    /// the player's id.
    /// </summary>
    public class DWRandomModule : SharedLogicModule<DWRandomModuleState>
    {
        [Dependency]
        private S.UserProfile _UserProfile;

        public DWRandomModule() { }

        public override void MakeDefaultState()
        {
            uint seed = 0;
            foreach (var b in _UserProfile.UserId)
                seed = seed * 31 + b;

            State = new DWRandomModuleState { Seed = seed };
        }

        /// <summary>
        /// Picks one item, each with the chance weight(item) / (sum of the weights). Returns the
        /// default of T for an empty list.
        /// </summary>
        internal T ChooseByRandom<T>(IList<T> items, Func<T, float> weight)
        {
            if (items.Count == 0)
                return default(T);

            var totalWeight = 0.0f;
            foreach (var item in items)
                totalWeight += weight(item);

            var roll = NextFloat() * totalWeight;
            foreach (var item in items)
            {
                roll -= weight(item);
                if (roll < 0)
                    return item;
            }
            // Rounding can leave the roll just short of zero after the last item.
            return items[items.Count - 1];
        }

        /// <summary>
        /// A linear congruential step (the Numerical Recipes constants); returns a value in [0, 1).
        /// </summary>
        private float NextFloat()
        {
            State.Seed = State.Seed * 1664525u + 1013904223u;
            // The top 24 bits fit a float exactly.
            return (State.Seed >> 8) / 16777216.0f;
        }
    }
}
