/*
 * Holds one battle's outcome as a MessagePack object whose fields carry keys 0 to 8, so the key
 * numbers, not the field names, fix the serialized layout.
 */
using MessagePack;

namespace CommonProtocol {
    [MessagePackObject]
    public class BattleResultData {
        [Key(0)]
        public int Tier;
        [Key(1)]
        public bool HasWin;
        [Key(2)]
        public decimal EnemyDamageClamp01;
        [Key(3)]
        public int TurretHits;
        [Key(4)]
        public int TorpedoHits;
        [Key(5)]
        public int RocketHits;
        [Key(6)]
        public int Kills;
        [Key(7)]
        public int CapturePoints;
        [Key(8)]
        public int HelpCapturePoints;
    }
}
