/*
 * Tags a rail object with the upgrade menu type it serves.
 */
using UnityEngine;
using Tools;
using Menu.UI.Panels;

public class UpgradeRail : MonoBehaviour
{
    public UpgradeMenuType UpgradeType;
}
