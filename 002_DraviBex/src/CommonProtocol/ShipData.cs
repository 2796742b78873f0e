/*
 * Describes a ship as MessagePack data: string IDs for model, chassis, deck and structure, a list
 * of part IDs, weapon entries and a WeaponType-to-int map, keyed from 1.
 */
using System.Collections.Generic;
using MessagePack;
using UnityEngine;

namespace CommonProtocol {
    [MessagePackObject]
    public class ShipData {
        public ShipData() { }

        [Key(1)]
        public string ShipModelID { get; set; }
        [Key(2)]
        public string ShipChassisID { get; set; }
        [Key(3)]
        public string ShipDeckID { get; set; }
        [Key(4)]
        public string ShipStructureID { get; set; }
        /// <summary>
        /// The collections have no initializers, so Parts, Weapons and EquippedWeapons stay null
        /// unless set or deserialized.
        /// </summary>
        [Key(5)]
        public List<string> Parts { get; set; }
        [Key(6)]
        public List<WeaponData> Weapons { get; set; }
        [Key(7)]
        public Dictionary<WeaponType, int> EquippedWeapons { get; set; }
    }
}
