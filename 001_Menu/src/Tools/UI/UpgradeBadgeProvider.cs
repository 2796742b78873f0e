/*
 * Badge source for one upgrade of the selected ship, either a ship part or a weapon; isShipPart
 * decides which definition table is read. Value is 1 when the next purchase is allowed and both
 * soft and hard prices are covered, otherwise 0. A part counts only if it is not yet bought,
 * appears in its upgrade graph, and is a root or has a bought parent. A weapon counts while its
 * next upgrade index does not exceed ShipModule.WeaponUpgradeCount.
 */
using CommonProtocol;
using GraphTool;
using DraviBex.SharedLogic.Modules;
using System.Linq;
using UnityEngine;

namespace Tools.UI
{
    public class UpgradeBadgeProvider : BadgeNotificationProvider
    {
        /// <summary>
        /// Only one of these two definitions is set, the one matching IsShipPart.
        /// </summary>
        private ShipPartDef _ShipPartDef;
        private ShipWeaponDef _ShipWeaponDef;

        public UpgradeBadgeProvider(string path, string upgradeId, bool isShipPart) : base(path)
        {
            UpgradeId = upgradeId;
            IsShipPart = isShipPart;

            if (isShipPart)
            {
                _ShipPartDef = DefinitionsContainer.Instance.Defs.ShipPartDefDict[UpgradeId];
            }
            else
            {
                _ShipWeaponDef = DefinitionsContainer.Instance.Defs.ShipWeaponDefDict[UpgradeId];
            }
        }

        public string UpgradeId { get; private set; }
        public bool IsShipPart { get; private set; }
        /// <summary>
        /// Reads the part definition, so it is meaningful only when IsShipPart is true.
        /// </summary>
        public ShipPartType UpgradePartType { get { return _ShipPartDef.PartType; } }

        public void Refresh(ShipData selectedShip, CurrencyModule currencyModule, GraphInfo upgradeGraph)
        {
            Value = GetValue(selectedShip, currencyModule, upgradeGraph);
        }

        public int GetValue(ShipData selectedShip, CurrencyModule currencyModule, GraphInfo upgradeGraph)
        {
            if (IsShipPart)
            {
                bool isPartPurchased = CheckPartPurchased(selectedShip, UpgradeId);
                if (isPartPurchased)
                    return 0;

                // A part missing from its graph never shows a badge.
                if (!upgradeGraph.Nodes.ContainsKey(UpgradeId))
                    return 0;

                GraphNode nodeInfo = upgradeGraph.Nodes[UpgradeId];

                bool isLocked = CheckPartLocked(selectedShip, nodeInfo);
                if (isLocked)
                    return 0;

                int playerSoft = currencyModule.Soft;
                int playerHard = currencyModule.Hard;
                int partPriceSoft = _ShipPartDef.PriceSoft;
                int partPriceHard = _ShipPartDef.PriceHard;

                // Both prices must be covered: soft 500 and hard 0 against prices of 400 and 5
                // give 0.
                return playerSoft >= partPriceSoft && playerHard >= partPriceHard ? 1 : 0;
            }

            WeaponData weaponData = selectedShip.Weapons.FirstOrDefault(a => a.WeaponModelID == UpgradeId);
            // A weapon not yet on the ship targets upgrade index 0, and an owned one targets its
            // current index plus 1, so current index 2 gives 3.
            int upgradeIndex = weaponData == null ? 0 : weaponData.WeaponUpgradeIndex + 1;

            // An index equal to WeaponUpgradeCount still counts; only an index beyond it stops the
            // badge.
            if (upgradeIndex > ShipModule.WeaponUpgradeCount)
                return 0;

            int softCost = ShipModule.GetWeaponUpgradeSoft(_ShipWeaponDef, upgradeIndex);
            int hardCost = ShipModule.GetWeaponUpgradeHard(_ShipWeaponDef, upgradeIndex);
            int soft = currencyModule.Soft;
            int hard = currencyModule.Hard;

            return soft >= softCost && hard >= hardCost ? 1 : 0;
        }

        private bool CheckPartPurchased(ShipData selectedShip, string partId)
        {
            // Compares the part id directly with each entry in the ship's Parts list.
            return selectedShip.Parts.Any(a => a == partId);
        }

        private bool CheckPartLocked(ShipData selectedShip, GraphNode graphNode)
        {
            if (graphNode.Parents.Count == 0)
            {
                return false;
            }

            // Locked unless at least one parent part has been bought; a single bought parent is
            // enough.
            return !graphNode.Parents.Any(a => CheckPartPurchased(selectedShip, a.Id));
        }
    }
}
