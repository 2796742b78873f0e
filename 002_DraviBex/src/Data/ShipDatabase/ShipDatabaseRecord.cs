/*
 * One MessagePack-serialized ship entry: ShipData plus integer Strength and UpgradeCost, under
 * keys 1 to 3.
 */
using System;
using CommonProtocol;
using MessagePack;

namespace Data.ShipDatabase
{
    [MessagePackObject(false)]
    public class ShipDatabaseRecord
    {
        [Key(1)]
        public ShipData ShipData;

        [Key(2)]
        public Int32 Strength;

        [Key(3)]
        public Int32 UpgradeCost;

    }
}
