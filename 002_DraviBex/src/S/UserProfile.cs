using System.Collections.Generic;

namespace S
{
    /// <summary>
    /// A player's whole saved data: the id and each shared-logic module's state, stored as the
    /// MessagePack bytes of that State under the module's type name (e.g. "ShipModule"). A module
    /// without an entry starts from its default state.
    /// </summary>
    [MessagePack.MessagePackObject(false)]
    public class UserProfile
    {
        [MessagePack.Key(1)]
        public byte[] UserId { get; set; }

        [MessagePack.Key(2)]
        public Dictionary<string, byte[]> ModuleStates { get; set; } = new Dictionary<string, byte[]>();
    }
}
