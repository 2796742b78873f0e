/*
 * MessagePack-serialized asset mapping each ShipStrengthParameter to a float, stored under key 1.
 */
using System.Collections.Generic;
using MessagePack;

namespace Data.ShipDatabase
{
    [MessagePackObject(false)]
    public class ShipDatabaseParametersAsset
    {
        [Key(1)]
        public Dictionary<ShipStrengthParameter, float> MaxShipStrengthParameters;
    }
}
