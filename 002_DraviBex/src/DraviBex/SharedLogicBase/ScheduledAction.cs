using System;

namespace DraviBex.SharedLogicBase
{
    /// <summary>
    /// A module event. Modules schedule it while a command runs; the subscribers are called once
    /// per scheduled call when the command has been processed, so no handler sees a half-done
    /// state or runs inside a command.
    /// </summary>
    public class ScheduledAction
    {
        private readonly SharedLogicModule _Caller;
        private Action _Handlers;

        public ScheduledAction(SharedLogicModule caller)
        {
            _Caller = caller;
        }

        public void Subscribe(Action handler)
        {
            _Handlers += handler;
        }

        public void Unsubscribe(Action handler)
        {
            _Handlers -= handler;
        }

        internal void Schedule()
        {
            _Caller.Schedule(Call);
        }

        // The subscribers are read when the call runs, not when it was scheduled.
        private void Call()
        {
            if (_Handlers != null)
                _Handlers();
        }
    }

    /// <summary>
    /// A module event with one argument; each scheduled call keeps its own argument.
    /// </summary>
    public class ScheduledAction<T>
    {
        private readonly SharedLogicModule _Caller;
        private Action<T> _Handlers;

        public ScheduledAction(SharedLogicModule caller)
        {
            _Caller = caller;
        }

        public void Subscribe(Action<T> handler)
        {
            _Handlers += handler;
        }

        public void Unsubscribe(Action<T> handler)
        {
            _Handlers -= handler;
        }

        internal void Schedule(T arg)
        {
            _Caller.Schedule(() => Call(arg));
        }

        private void Call(T arg)
        {
            if (_Handlers != null)
                _Handlers(arg);
        }
    }

    /// <summary>
    /// A module event with two arguments. Nothing schedules one or subscribes to it, so it holds
    /// nothing.
    /// </summary>
    public class ScheduledAction<T1, T2>
    {
        public ScheduledAction(SharedLogicModule caller)
        {
        }
    }
}
