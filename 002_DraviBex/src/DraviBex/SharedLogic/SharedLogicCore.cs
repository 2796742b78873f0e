using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using DraviBex.Serialization;
using DraviBex.SharedLogic.Modules;
using DraviBex.SharedLogicBase;
using MessagePack;

namespace DraviBex.SharedLogic
{
    /// <summary>
    /// The shared logic of one player: every module, built over the player's profile and the
    /// definitions. Commands come in as serialized S.CommandContainers, the same bytes the server
    /// replays, and every state goes back into the profile after each of them.
    /// </summary>
    public class SharedLogicCore : ISharedLogic
    {
        /// <summary>
        /// Default states are made in this order: AccountInfoModule draws its nickname through
        /// DWRandomModule, whose state must exist first.
        /// </summary>
        private static readonly Type[] _ModuleTypes =
        {
            typeof(DWRandomModule),
            typeof(AccountInfoModule),
            typeof(CurrencyModule),
            typeof(CaptainModule),
            typeof(InventoryModule),
            typeof(ShipModule),
            typeof(ChestModule),
            typeof(LootModule),
            typeof(BattleRewardModule),
            typeof(ShopModule),
            typeof(DailyBonusModule),
        };

        private readonly S.UserProfile _Profile;
        private readonly Dictionary<Type, SharedLogicModule> _Modules = new Dictionary<Type, SharedLogicModule>();
        private readonly Dictionary<int, CommandMethod> _Commands = new Dictionary<int, CommandMethod>();
        private readonly Queue<Action> _ScheduledActions = new Queue<Action>();

        internal DateTime CommandTimestamp { get; private set; }

        public SharedLogicCore(S.UserProfile profile, Definitions defs)
        {
            _Profile = profile;
            // The Dict lookups stay empty until this runs.
            defs.OnAfterDeserialize();
            // Until the first command, module getters that depend on time see the present.
            CommandTimestamp = DateTime.UtcNow;

            foreach (var moduleType in _ModuleTypes)
            {
                var module = (SharedLogicModule)Activator.CreateInstance(moduleType);
                module.Core = this;
                _Modules[moduleType] = module;
                RegisterCommands(module);
            }

            // The modules depend on each other in cycles, so the fields are filled once all exist.
            foreach (var module in _Modules.Values)
                Inject(module, defs);

            foreach (var moduleType in _ModuleTypes)
            {
                byte[] state;
                if (profile.ModuleStates.TryGetValue(moduleType.Name, out state))
                    _Modules[moduleType].DeserializeState(state);
                else
                    _Modules[moduleType].MakeDefaultState();
            }

            SaveStates();
            CallScheduledActions();
        }

        public T GetModule<T>()
        {
            return (T)(object)_Modules[typeof(T)];
        }

        /// <summary>
        /// Runs the module method the container's id names, with the command's fields as its
        /// arguments and the container's time as CommandTimestamp. Then the states are written
        /// into the profile and the actions scheduled meanwhile are called.
        /// </summary>
        public object ExecuteCommand(byte[] serializedCommandContainer)
        {
            var container = MessagePackSerializer.Deserialize<S.CommandContainer>(serializedCommandContainer);
            var command = _Commands[container.CommandId];
            var commandData = MessagePackSerializer.Deserialize(command.DataType, container.CommandData);
            var arguments = command.Method.GetParameters()
                .Select(a => command.DataType.GetProperty(a.Name).GetValue(commandData))
                .ToArray();

            CommandTimestamp = new DateTime(container.CommandTimestamp, DateTimeKind.Utc);
            var result = command.Method.Invoke(command.Module, BindingFlags.DoNotWrapExceptions, null, arguments, null);

            SaveStates();
            CallScheduledActions();
            return result;
        }

        internal void Schedule(Action action)
        {
            _ScheduledActions.Enqueue(action);
        }

        /// <summary>
        /// The id of a command: the CRC-32 (IEEE, as zlib computes it) of the UTF-16LE bytes of
        /// "{Module}_{Method}", as an int. SharedLogicCommand holds the same ids as constants.
        /// </summary>
        private static int GetCommandId(string commandName)
        {
            uint crc = 0xFFFFFFFF;
            foreach (var b in Encoding.Unicode.GetBytes(commandName))
            {
                crc ^= b;
                for (var i = 0; i < 8; i++)
                    crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
            }
            return (int)~crc;
        }

        /// <summary>
        /// Fills the module's [Dependency] fields: other modules, the player's profile, and the
        /// definition tables, a List by its GooglePageRef page (or its type when it has none) and
        /// a Dictionary by its value type.
        /// </summary>
        private void Inject(SharedLogicModule module, Definitions defs)
        {
            var fields = module.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .Where(a => a.IsDefined(typeof(UnityDI.DependencyAttribute), false));
            foreach (var field in fields)
            {
                SharedLogicModule dependency;
                if (_Modules.TryGetValue(field.FieldType, out dependency))
                {
                    field.SetValue(module, dependency);
                    continue;
                }

                if (field.FieldType == typeof(S.UserProfile))
                {
                    field.SetValue(module, _Profile);
                    continue;
                }

                var page = field.GetCustomAttribute<GooglePageRefAttribute>();
                var defsField = typeof(Definitions).GetFields().FirstOrDefault(a =>
                    a.FieldType == field.FieldType &&
                    (page == null || a.GetCustomAttribute<GooglePageRefAttribute>()?.PageName == page.PageName));
                if (defsField != null)
                    field.SetValue(module, defsField.GetValue(defs));
            }
        }

        private void RegisterCommands(SharedLogicModule module)
        {
            var moduleType = module.GetType();
            var methods = moduleType.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .Where(a => a.IsDefined(typeof(SharedCommandAttribute), false));
            foreach (var method in methods)
            {
                var commandName = moduleType.Name + "_" + method.Name;
                _Commands[GetCommandId(commandName)] = new CommandMethod
                {
                    Module = module,
                    Method = method,
                    DataType = typeof(S.CommandContainer).Assembly.GetType("S." + commandName, true),
                };
            }
        }

        private void SaveStates()
        {
            foreach (var module in _Modules.Values)
                _Profile.ModuleStates[module.GetType().Name] = module.SerializeState();
        }

        /// <summary>
        /// Each queued call runs once, in the order scheduled; calls scheduled by a handler run in
        /// the same pass.
        /// </summary>
        private void CallScheduledActions()
        {
            while (_ScheduledActions.Count > 0)
                _ScheduledActions.Dequeue()();
        }

        private class CommandMethod
        {
            public SharedLogicModule Module;
            public MethodInfo Method;
            public Type DataType;
        }
    }
}
