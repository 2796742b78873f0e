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
    /// A module event with two arguments.
    /// </summary>
    public class ScheduledAction<T1, T2>
    {
        private readonly SharedLogicModule _Caller;
        private Action<T1, T2> _Handlers;

        public ScheduledAction(SharedLogicModule caller)
        {
            _Caller = caller;
        }

        public void Subscribe(Action<T1, T2> handler)
        {
            _Handlers += handler;
        }

        public void Unsubscribe(Action<T1, T2> handler)
        {
            _Handlers -= handler;
        }

        internal void Schedule(T1 arg1, T2 arg2)
        {
            _Caller.Schedule(() => Call(arg1, arg2));
        }

        private void Call(T1 arg1, T2 arg2)
        {
            if (_Handlers != null)
                _Handlers(arg1, arg2);
        }
    }
}
