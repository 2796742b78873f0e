/*
 * Shows a shield collider around the owner ship while the ability is applied and gives the shield
 * its own health. Damage is taken only on the client that owns the instigator, which subtracts it,
 * plays the hit effects and sends the resulting health to the other clients by RPC. Those clients
 * copy that health instead of subtracting again. The simulation step aborts the ability once the
 * shield's health drops below zero while the owner lives.
 */
using UnityEngine;

public class EnergyShieldAbility : Ability, IDamagable
{
    public int Health;
    public Collider Shield;
    private EnergyShieldEffect _EnergyShieldEffect;
    private float _CurrentHealth;
    
    public override AbilityType Type
    {
        get { return AbilityType.EnergyShield; }
    }

    protected override void Start()
    {
        base.Start();
        // Replaces the prefab reference with a hidden child instance scaled to the owner's length
        // plus one.
        Shield = Instantiate(Shield, transform, false);
        Shield.gameObject.SetActive(false);
        Shield.transform.localScale = Vector3.one * (Owner.Length + 1);
    }

    protected override void StartAbility()
    {
        Shield.gameObject.SetActive(false);
        // Each start refills shield health and keeps the collider hidden until ActivateEffect
        // shows it.
        _CurrentHealth = Health;
        _EnergyShieldEffect = VisualEffect.GetEffect<EnergyShieldEffect>("EnergyShieldEffect");
        _EnergyShieldEffect.Target = this;
        _EnergyShieldEffect.Play();
    }

    protected override void ActivateEffect()
    {
        Shield.gameObject.SetActive(true);
    }

    protected override void DeactivateEffect()
    {
        Shield.gameObject.SetActive(false);
    }

    protected override void Simulate(float time)
    {
        base.Simulate(time);
        // Health of exactly zero does not abort; only a negative value does.
        if (!Owner.Dead && Shield != null && State == AbilityState.Applied && _CurrentHealth < 0)
        {
            AbortAbility();
        }
    }

    public void ApplyDamage(Damage damage)
    {
        // Skips damage unless this client owns the instigator, a game is in progress and Photon is
        // connected and ready.
        if (!damage.Instigator.PhotonView.isMine || !SingletonBehaviour<GameManager>.Instance.GameInProgress || !PhotonNetwork.connectedAndReady)
        {
            return;
        }
        // Example: health 100 and a hit of 30 leave 70, which the RPC carries to the others as
        // their new health.
        _CurrentHealth -= damage.Ammount;
        bool destroyed = Health <= 0;
        PlayDamageEffects(destroyed, damage.EffectType, damage.Position);
        var serializedData = ServerProtocol.Serializer.Serialize(damage);
        Utils.RPC(this.PhotonView, new System.Action<byte[], float, float, bool>(EnergyShieldApplyDamageRPC), PhotonTargets.Others,
            new object[] {serializedData, damage.Ammount, _CurrentHealth, destroyed});
    }
    
    [PunRPC]
    private void EnergyShieldApplyDamageRPC(byte[] damageData, float resultingDamage, float health, bool destroyed)
    {
        var damage = ServerProtocol.Serializer.Deserialize<Damage>(damageData);
        _CurrentHealth = health;
        PlayDamageEffects(destroyed, damage.EffectType, damage.Position);
    }

    public void PlayDamageEffects(bool destroyed, EffectType effectType, Vector3 position)
    {
        if (effectType != EffectType.None)
        {
            // Torpedo hits use the torpedo effect; every other type except None uses the ship hit
            // effect.
            string effectName = effectType == EffectType.Torpedo ? "TorpedoHit" : "ShipHit";
            var effect = VisualEffect.GetEffect<ParticleEffect>(effectName);
            effect.transform.position = position;
            effect.Play();
            if (_EnergyShieldEffect != null)
            {
                _EnergyShieldEffect.RegisterBurst(position, 1f);
            }
            else
            {
                Debug.Log("Shit", this);
            }
        }
    }
}
