/*
 * MessagePack asset holding ship records both as a flat list and grouped into lists under string
 * keys.
 */
using System;
using System.Collections.Generic;
using CommonProtocol;
using MessagePack;

namespace Data.ShipDatabase
{
    [MessagePackObject(false)]
    public class ShipDatabaseTableAsset
    {
        [Key(1)]
        public List<ShipDatabaseRecord> Table;

        [Key(2)]
        public Dictionary<String, List<ShipDatabaseRecord>> AggregatedTable;
    }
}
