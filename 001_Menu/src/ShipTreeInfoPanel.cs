/*
 * Shows the ship selected in ShipTree: an icon for its type, its localized name and class title,
 * and speed, damage, health and a strength value. These figures are computed from ship data that
 * the ship module builds for the selected definition. The panel subscribes to selection changes
 * once in Awake. On each enable, a coroutine waits until a node with a definition is selected,
 * then draws it once.
 */
using CommonProtocol;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Tools;
using UnityDI;
using DraviBex.SharedLogicBase;
using DraviBex.SharedLogic.Modules;

public class ShipTreeInfoPanel : MonoBehaviour
{
    [Header("Settings")]
    public ShipTreeContent ShipTree;

    [Header("Content")]
    public Image ShipType;
    public Text ShipName;
    public Text ShipTitle;
    public Text Speed;
    public Text Damage;
    public Text Health;
    public Text BattleForce;

    void Awake()
    {
        ShipTree.OnSelectedNodeChanged += RefreshView;
    }

    void OnEnable()
    {
        StartCoroutine(RefreshDefaultShip());
    }

    private IEnumerator RefreshDefaultShip()
    {
        // Checked every frame; the first draw after enabling happens only when both the node and
        // its definition are non-null.
        yield return new WaitUntil(() => ShipTree.SelectedNode != null && ShipTree.SelectedNode.ViewedShipDef != null);
        RefreshView(ShipTree.SelectedNode);
    }

    /// <summary>
    /// Returns without touching the fields when there is no node or no definition, so the previous
    /// content stays visible.
    /// </summary>
    private void RefreshView(ShipNodeWidget shipNode)
    {
        if (shipNode == null)
        {
            return;
        }

        var shipDef = shipNode.ViewedShipDef;
        if (shipDef == null)
        {
            return;
        }

        ShipType.sprite = Caches.ShipIcons.Get(shipDef.ShipType);
        ShipName.text = GetShipName(shipDef);
        ShipTitle.text = GetShipTitle(shipDef);

        var shipModule = UnityDI.ContainerHolder.Container.Resolve<ISharedLogic>().GetModule<ShipModule>();
        var data = shipModule.CreateShipData(shipDef);
        // Speed, damage and health show buffed values from the configuration built from this data.
        // Damage comes from the main weapon's stats.
        var shipConfiguration = ShipStatsConstructor.Construct(data);

        Speed.text = Utils.ToSpacedString(shipConfiguration.ShipStats.GetBuffedFieldValue(ShipStatName.Speed));
        Damage.text = Utils.ToSpacedString(shipConfiguration.MainWeaponStats.GetBuffedFieldValue(ShipStatName.Damage));
        Health.text = Utils.ToSpacedString(shipConfiguration.ShipStats.GetBuffedFieldValue(ShipStatName.Health));

        var shipStrength = ShipStrengthCalculator.Calculate(data);
        BattleForce.text = Utils.ToSpacedString(shipStrength); ;
    }

    private string GetShipTitle(ShipDef shipDef)
    {
        var article = new LocalizedString("ShipClasses/" + shipDef.ShipType);
        var className = article.Value;
        // Tier is zero-based, so tier 0 reads as "tier I" after the class name.
        return className + " tier " + Utils.ToRomanString(shipDef.Tier + 1);
    }

    private string GetShipName(ShipDef shipDef)
    {
        var article = new LocalizedString("Ships/" + shipDef.Id);
        return article.Value;
    }
}
