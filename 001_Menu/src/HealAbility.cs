/*
 * Heals the owner by HealAmmount spread evenly over the active time. It sends the owner's health
 * to other clients once per second while applied and once more when the effect ends.
 */
using UnityEngine;

public class HealAbility : Ability
{
    public float HealAmmount;

    private const float SendHealthInterval = 1f;
    private float _SendHealthTimer;
    private float _HealedAmmount;
    private float _HealSpeed;

    public override AbilityType Type
    {
        get
        {
            return AbilityType.Heal;
        }
    }

    protected override void StartAbility()
    {
        _HealedAmmount = 0;
        // Example: 100 over an ActiveTime of 5 heals 20 per second.
        _HealSpeed = HealAmmount / ActiveTime;
        var effect = VisualEffect.GetEffect<HealEffect>("HealEffect");
        effect.transform.position = transform.position;
        effect.Target = this;
        effect.Play();
    }

    protected override void ActivateEffect()
    {
        _SendHealthTimer = SendHealthInterval;
    }

    protected override void DeactivateEffect()
    {
        // Adds whatever the per-step healing left over, so the total reaches exactly HealAmmount.
        Heal(HealAmmount - _HealedAmmount);
        SendShipHealth();
    }
    
    protected override void Simulate(float time)
    {
        base.Simulate(time);
        if (State == AbilityState.Applied)
        {
            Heal(time * _HealSpeed);
            _SendHealthTimer -= time;
            if (_SendHealthTimer <= 0)
            {
                SendShipHealth();
                _SendHealthTimer = SendHealthInterval;
            }
        }
    }

    protected override bool CanApply()
    {
        // Can be applied only while the owner is below max health.
        return Owner.Health < Owner.MaxHealth;
    }

    void Heal(float amount)
    {
        if (_HealedAmmount >= HealAmmount)
        {
            return;
        }
        // Clamped to what remains, so the heals never add up past HealAmmount.
        amount = Mathf.Min(amount, HealAmmount - _HealedAmmount);
        Owner.ApplyHealing(amount);
        _HealedAmmount += amount;
    }
    
    private void SendShipHealth()
    {
        // Only the client that owns the ship's PhotonView sends its health.
        if (Owner.PhotonView.isMine && PhotonNetwork.connectedAndReady)
        {
            Owner.PhotonView.RPC("SetHealthRPC", PhotonTargets.Others, Owner.Health);
        }
    }
}
