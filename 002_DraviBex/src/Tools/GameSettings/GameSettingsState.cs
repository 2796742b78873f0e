/*
 * MessagePack-serialized player settings: music and sound toggles default to on, graphics level
 * defaults to 2; after deserialization each selection is reset to its applied value.
 */
using System;
using Tools.GameSettings;
using UnityEngine.Assertions;
using MessagePack;

namespace Tools.GameSettings
{
    [MessagePackObject(false)]
    public class GameSettingsState
    {
        [Key(0)]
        public ImmediateSetting<Boolean> MusicEnabled = new ImmediateSetting<Boolean>(true);

        [Key(1)]
        public ImmediateSetting<Boolean> SoundEnabled = new ImmediateSetting<Boolean>(true);

        [Key(2)]
        public ImmediateSetting<Int32> GraphicsLevel = new ImmediateSetting<Int32>(2);
    }
}
