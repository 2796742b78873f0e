/*
 * Badge source for buying one ship. Its value is 1 when the ship is neither premium nor social, is
 * not yet owned, is unlocked by captain level and is affordable with soft currency; otherwise it
 * is 0.
 */
using CommonProtocol;
using DraviBex.SharedLogic.Modules;
using System.Collections.Generic;
using System.Linq;

namespace Tools.UI
{
    public class ShipBadgeProvider : BadgeNotificationProvider
    {
        private ShipDef _ShipDef;

        public ShipBadgeProvider(string path, string shipId) : base(path)
        {
            ShipId = shipId;
            _ShipDef = DefinitionsContainer.Instance.Defs.ShipDefDict[ShipId];
        }

        public string ShipId { get; private set; }

        public void Refresh(List<ShipData> ownedShips, CurrencyModule currencyModule, CaptainModule captainModule)
        {
            Value = GetValue(ownedShips, currencyModule, captainModule);
        }

        public int GetValue(List<ShipData> ownedShips, CurrencyModule currencyModule, CaptainModule captainModule)
        {
            // Premium and social ships never get a purchase badge here.
            if (_ShipDef.IsPremium)
                return 0;

            if (_ShipDef.IsSocial)
                return 0;

            bool isOwned = ownedShips.Any(a => a.ShipModelID == ShipId);
            if (isOwned)
                return 0;

            // Reaching the level is enough: captain level 5 against a requirement of 5 passes.
            bool isCaptainLevelRequired = captainModule.Level < _ShipDef.CaptainLevel;
            if (isCaptainLevelRequired)
                return 0;

            int priceSoft = _ShipDef.PriceSoft;
            int playerMoney = currencyModule.Soft;
            // Only soft currency is compared, and equal money and price show the badge.
            return playerMoney >= priceSoft ? 1 : 0;
        }
    }
}
