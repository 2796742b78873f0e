using System;
using DraviBex.SharedLogic;
using MessagePack;

namespace DraviBex.SharedLogicBase
{
    /// <summary>
    /// What the core needs of every module, whatever its state type.
    /// </summary>
    public abstract class SharedLogicModule
    {
        /// <summary>
        /// Set by the core right after it creates the module, before anything else runs on it.
        /// </summary>
        internal SharedLogicCore Core;

        /// <summary>
        /// Modules build their ScheduledActions in their constructors, before the core is known, so
        /// the caller is the module itself and the core is looked up when an action is scheduled.
        /// </summary>
        protected SharedLogicModule ScheduledActionCaller
        {
            get { return this; }
        }

        /// <summary>
        /// UTC time of the command being processed, or of the last one processed.
        /// </summary>
        protected DateTime CommandTimestamp
        {
            get { return Core.CommandTimestamp; }
        }

        /// <summary>
        /// Sets State for a player the profile has no state of this module for.
        /// </summary>
        public virtual void MakeDefaultState()
        {
        }

        internal abstract byte[] SerializeState();

        internal abstract void DeserializeState(byte[] bytes);

        internal void Schedule(Action action)
        {
            Core.Schedule(action);
        }

        /// <summary>
        /// A deep copy made by a MessagePack round trip, so what a getter hands out never shares
        /// objects with State. Null stays null.
        /// </summary>
        protected T CloneMessagePackObject<T>(T obj)
        {
            if (obj == null)
                return obj;

            return MessagePackSerializer.Deserialize<T>(MessagePackSerializer.Serialize(obj));
        }
    }

    /// <summary>
    /// A module of the shared logic. Its whole persisted data is State, which the core loads from
    /// and writes back to the player's profile.
    /// </summary>
    public abstract class SharedLogicModule<TState> : SharedLogicModule where TState : class, new()
    {
        protected TState State { get; set; }

        internal override byte[] SerializeState()
        {
            return MessagePackSerializer.Serialize(State);
        }

        internal override void DeserializeState(byte[] bytes)
        {
            State = MessagePackSerializer.Deserialize<TState>(bytes);
        }
    }
}
