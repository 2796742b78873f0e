using System;
using System.Collections.Generic;
using DraviBex.ServerClientUtils;
using DraviBex.SharedLogicBase;
using MessagePack;
using UnityDI;
using UnityEngine;

namespace DraviBex.SharedLogicClient
{
    /// <summary>
    /// Runs the client's shared-logic commands at once on the registered ISharedLogic, then hands
    /// each one to the backend queue so the server replays it. The container that makes it fills
    /// the queue, when one is registered.
    /// </summary>
    public class CommandProcessor : MonoBehaviour
    {
        [Dependency]
        private RequestQueue _RequestQueue;
        [Dependency]
        private SharedTime _SharedTime;

        private bool _Executing;
        private readonly Queue<byte[]> _PendingCommands = new Queue<byte[]>();

        /// <summary>
        /// Returns the command's result, or the default of T when it has none.
        /// </summary>
        public T ExecuteCommand<T>(byte[] serializedCommandContainer, Action callback)
        {
            // A command sent by an event handler while another one is processed does not run
            // inside it: it waits for it (and gets no result), so commands never nest and reach
            // the server in the order they ran.
            if (_Executing)
            {
                _PendingCommands.Enqueue(serializedCommandContainer);
                return default(T);
            }

            object result;
            _Executing = true;
            try
            {
                result = Execute(serializedCommandContainer);
                while (_PendingCommands.Count > 0)
                    Execute(_PendingCommands.Dequeue());
            }
            finally
            {
                _Executing = false;
            }

            if (callback != null)
                callback();

            return result == null ? default(T) : (T)result;
        }

        private object Execute(byte[] serializedCommandContainer)
        {
            // The server's time is stamped into the command, so the server's replay runs it at the
            // same time and the menu's timers, which show the server's time, agree with it. The
            // device's clock serves only where no SharedTime is registered.
            var commandContainer = MessagePackSerializer.Deserialize<S.CommandContainer>(serializedCommandContainer);
            commandContainer.CommandTimestamp = (_SharedTime != null ? _SharedTime.Now : DateTime.UtcNow).Ticks;
            var serializedCommand = MessagePackSerializer.Serialize(commandContainer);

            var result = ContainerHolder.Container.Resolve<ISharedLogic>().ExecuteCommand(serializedCommand);
            if (_RequestQueue != null)
                _RequestQueue.AddCommand(serializedCommand);

            return result;
        }
    }
}
