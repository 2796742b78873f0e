using System;
using System.Reflection;
using DraviBex.SharedLogicClient;
using UnityDI;
using UnityEngine;
using Xunit;

// The game keeps its state in statics (the engine, the container, PlayerPrefs, Backend), so the
// tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// Each test starts and ends as the game does at a fresh start: a new engine, container and
    /// PlayerPrefs, Backend not initialized and no command processor cached by the client.
    /// </summary>
    public abstract class GameTest : IDisposable
    {
        protected GameTest()
        {
            Reset();
        }

        public virtual void Dispose()
        {
            Reset();
        }

        private static void Reset()
        {
            EngineHost.Reset();
            PlayerPrefs.DeleteAll();
            ContainerHolder.Container = new Container();
            typeof(SharedLogicCommand).GetField("_commandProcessor", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            foreach (var field in typeof(Backend).GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static))
            {
                field.SetValue(null, field.FieldType.IsValueType ? Activator.CreateInstance(field.FieldType) : null);
            }
        }

        /// <summary>
        /// Sets a static member of Backend that only its start sets.
        /// </summary>
        protected static void SetBackend(string name, object value)
        {
            var property = typeof(Backend).GetProperty(name);
            if (property != null)
                property.SetValue(null, value);
            else
                typeof(Backend).GetField(name, BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, value);
        }
    }
}
