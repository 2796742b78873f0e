/*
 * Collects the UpgradeRail components under this object on Awake. It returns the first rail of a
 * requested menu type, or null if none match.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Tools;

public class UpgradeRailsManager : SingletonBehaviour<UpgradeRailsManager>
{
    public List<UpgradeRail> UpgradeRails { get; private set; }

    protected override void Awake()
    {
        base.Awake();
        UpgradeRails = new List<UpgradeRail>();
        GetComponentsInChildren(UpgradeRails);
    }

    public UpgradeRail GetUpgradeRail(UpgradeMenuType type)
    {
        return UpgradeRails.FirstOrDefault(a => a.UpgradeType == type);
    }
}
