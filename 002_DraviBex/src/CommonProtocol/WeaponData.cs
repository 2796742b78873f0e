/*
 * Identifies one weapon by model ID and upgrade index for MessagePack, and Copy builds a new
 * instance holding both values.
 */
using MessagePack;
using UnityEngine;

namespace CommonProtocol {
    [MessagePackObject]
    public class WeaponData {

        public WeaponData() { }

        [Key(0)]
        public string WeaponModelID { get; set; }
        [Key(1)]
        public int WeaponUpgradeIndex { get; set; }

        /// <summary>
        /// Both properties are a string and an int, so the copy shares no mutable state with its
        /// source.
        /// </summary>
        public WeaponData Copy() {
            return new WeaponData() {
                WeaponModelID = this.WeaponModelID,
                WeaponUpgradeIndex = this.WeaponUpgradeIndex
            };
        }
    }
}
