/*
 * Grows a detection ring around the ship while the ability is applied and destroys every torpedo
 * inside it, friendly ones included. The ring's radius follows 1 minus NormalizedActiveTime
 * between zero and Radius. Distance checks compare squared lengths against cached squared radii,
 * so no square roots are taken. DetectTorpedoesInRange is public so callers can test either the
 * current ring or the full Radius, with optional team and heading filters.
 */
using System;
using System.Linq;
using UnityEngine;

public class AntiTorpedoWaveAbility : Ability
{
    public float Radius = 30f;
    private float _SqrCurrentRadius;
    private float _SqrMaxRadius;
    private float _MaxRadius;
    private float _MinRadius;

    public override AbilityType Type
    {
        get { return AbilityType.AntiTorpedo; }
    }

    public float CurrentRadius { get; private set; }
    
    protected override void Start()
    {
        base.Start();
        _MinRadius = 0;
        // Radius is read only here, so changing it after Start does not change the detection
        // range.
        _MaxRadius = Radius;
         _SqrMaxRadius = _MaxRadius * _MaxRadius;
    }
    
    protected override void Update()
    {
        base.Update();
        if (State == AbilityState.Applied)
        {
            // Example with Radius 30: NormalizedActiveTime 0.75 gives progress 0.25, CurrentRadius
            // 7.5 and a squared radius of 56.25; Mathf.Lerp clamps progress to 0..1.
            var progress = (1 - NormalizedActiveTime);
            CurrentRadius = Mathf.Lerp(_MinRadius, _MaxRadius, progress);
            _SqrCurrentRadius = CurrentRadius * CurrentRadius;
            if (DetectTorpedoesInRange(true, true, false))
            {
                DestroyAllTorpedoesInCurrentRange();
            }
        }
    }

    private void DestroyAllTorpedoesInCurrentRange()
    {
        // Matches are copied into a list first, so the loop does not depend on ActiveTorpedoes
        // staying unchanged while damage is applied.
        TorpedoController.ActiveTorpedoes.Where(a => DetectTorpedoInRange(a, true, true, false))
            .ToList()
            .ForEach(a =>
            {
                a.ApplyDamage(null);
            });
    }

    public bool DetectTorpedoesInRange(bool checkCurrentRadius, bool detectIfFriendly, bool checkDirection)
    {
        return TorpedoController.ActiveTorpedoes.Any(a => DetectTorpedoInRange(a, checkCurrentRadius, detectIfFriendly, checkDirection));
    }

    private bool DetectTorpedoInRange(TorpedoProjectile torpedo, bool checkCurrentRadius, bool detectIfFriendly, bool checkDirection)
    {
        // Chooses between the current ring and the full Radius, both already squared.
        var sqrRadius = checkCurrentRadius ? _SqrCurrentRadius : _SqrMaxRadius;
        // Points from the torpedo toward this ship, so the heading test below asks whether the
        // torpedo is moving toward it.
        var dir = transform.position - torpedo.transform.position;
        var inRange = dir.sqrMagnitude < sqrRadius;
        if (!inRange)
        {
            return false;
        }

        var isFriendly = torpedo.ProjectileDamage.Instigator.TeamIndex == Owner.TeamIndex;
        // Friendly torpedoes count only when detectIfFriendly is set; enemy torpedoes always
        // count.
        var result = !isFriendly || detectIfFriendly;
        if (result && checkDirection)
        {
            // A dot product above 0.8 means the torpedo's forward lies within about 37 degrees of
            // the direction to the ship.
            result = Vector3.Dot(torpedo.transform.forward, dir.normalized) > 0.8f;
        }
        
        return result;
    }

    protected override void StartAbility()
    {
        var effect = VisualEffect.GetEffect<EnergyWaveEffect>("EnergyWaveEffect");
        effect.Target = this;
        effect.Play();
    }

    protected override void ActivateEffect()
    {
        CurrentRadius = 0;
    }

    protected override void DeactivateEffect()
    {
        CurrentRadius = 0;
    }
}
