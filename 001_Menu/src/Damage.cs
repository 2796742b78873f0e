/*
 * Hit data serialized with MessagePack under integer keys 1 to 5. Instigator is excluded, so it is
 * null after deserialization.
 */
using MessagePack;
using UnityEngine;

[MessagePackObject]
public class Damage {
    [IgnoreMember]
    public ShipController Instigator;

    [Key(1)] public float Ammount;
    [Key(2)] public Vector3 Position;
    [Key(3)] public Vector3 Normal;
    [Key(4)] public EffectType EffectType;
    [Key(5)] public WeaponType WeaponType;

    public Damage() {
    }

    public Damage(float ammount, ShipController instigator = null) {
        Ammount = ammount;
        Instigator = instigator;
    }
}
