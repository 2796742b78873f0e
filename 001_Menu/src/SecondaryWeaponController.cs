/*
 * Base for automatic secondary weapons. It collects the child weapons in Start, keeps a target
 * while it stays reachable and asks the subclass for a new one otherwise. It turns continuous
 * firing on or off, so the Weapon base fires whenever its timeout allows.
 */
using System.Collections.Generic;
using UnityEngine;

public abstract class SecondaryWeaponController<T, S> : Weapon where T : SecondaryWeapon where S : MonoBehaviour
{
    public List<T> Weapons { get; private set; }
    public S Target { get; private set; }

    public float ReachabilityRadius = 25;

    private float _SqrReachabilityRadius;

    protected override void Start()
    {
        base.Start();
        Weapons = new List<T>();
        GetComponentsInChildren(Weapons);
        _SqrReachabilityRadius = ReachabilityRadius * ReachabilityRadius;

        // Without guns, or with no positive damage, the component disables itself.
        if (Weapons.Count == 0 || Damage <= 0)
        {
            enabled = false;
        }
    }

    protected override void Update()
    {
        if (!Owner.Dead)
        {
            // A null target fails reachability, so the first frame always runs a selection.
            if (!CheckTargetReachability(Target))
            {
                Target = GetTargetSelection();
            }

            if (Target != null)
            {
                StartFire();
            }
            else
            {
                StopFire();
            }
        }

        base.Update();
    }

    protected abstract S GetTargetSelection();

    protected virtual bool CheckTargetReachability(S target)
    {
        return target != null && target.isActiveAndEnabled && (target.transform.position - transform.position).sqrMagnitude < _SqrReachabilityRadius;
    }
}
