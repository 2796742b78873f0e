/*
 * Fills a panel with the backend's selected ship: its type icon, localized name, class-and-tier
 * title, buffed speed, damage and health, and battle force. The view is built only when the panel
 * is enabled and the backend is initialized; it does not listen for later changes. Stats come from
 * ShipStatsConstructor, with damage taken from the main weapon stats rather than the ship stats.
 */
using CommonProtocol;
using DraviBex.SharedLogic;
using DraviBex.SharedLogic.Modules;
using UnityEngine;
using UnityEngine.UI;
using UnityDI;

public class ShipInfoPanel : MonoBehaviour
{
    [Header("Content")]
    public Image ShipType;
    public Text ShipName;
    public Text ShipTitle;
    public Text Speed;
    public Text Damage;
    public Text Health;
    public Text BattleForce;

    private void OnEnable()
    {
        if (Backend.Initialized)
        {
            RefreshView(Backend.SelectedShip);
        }
    }

    private void RefreshView(ShipData ship)
    {
        // A missing ship or a null definition leaves the previous texts in place.
        if (ship == null)
            return;

        var container = ContainerHolder.Container.Resolve<DefinitionsContainer>();

        var shipDef = container.Defs.ShipDefDict[ship.ShipModelID];
        if (shipDef == null)
            return;

        ShipType.sprite = Caches.ShipIcons.Get(shipDef.ShipType);

        ShipName.text = GetShipName(shipDef);
        ShipTitle.text = GetShipTitle(shipDef);

        var shipConfig = ShipStatsConstructor.Construct(ship, false);
        Speed.text = Utils.ToSpacedString(shipConfig.ShipStats.GetBuffedFieldValue(ShipStatName.Speed));
        Damage.text = Utils.ToSpacedString(shipConfig.MainWeaponStats.GetBuffedFieldValue(ShipStatName.Damage));
        Health.text = Utils.ToSpacedString(shipConfig.ShipStats.GetBuffedFieldValue(ShipStatName.Health));

        var force = ShipStrengthCalculator.Calculate(ship);
        BattleForce.text = Utils.ToSpacedString(force);

    }

    private string GetShipTitle(ShipDef shipDef)
    {
        var shipTypeStr = "ShipClasses/" + shipDef.ShipType.ToString();
        var locShipTypeStr = new LocalizedString(shipTypeStr);
        // Tier is zero-based, so tier 0 is shown as "I" after the class name.
        return locShipTypeStr.Value + " tier " + (shipDef.Tier + 1).ToRomanString();
    }

    private string GetShipName(ShipDef shipDef)
    {
        // The localization key is "Ships/" plus the definition id.
        var shipInfoStr = "Ships/" + shipDef.Id;
        var locShipNameStr = new LocalizedString(shipInfoStr);
        return locShipNameStr.Value;
    }
}
