/*
 * Registers one ShipBadgeProvider per ship definition under "Ship/Purchase/<id>" and recomputes
 * all of them when the hangar, soft currency or captain level changes. Build runs after backend
 * initialization and caches the three modules that each refresh reads. It ends with one refresh,
 * so the badges hold values before any event arrives.
 */
using CommonProtocol;
using DraviBex.SharedLogic.Modules;
using System.Collections.Generic;
using UnityEngine;

namespace Tools.UI
{
    public class ShipBadgeController : MonoBehaviour, IBadgeController
    {
        private ShipModule _ShipModule;
        private CurrencyModule _CurrencyModule;
        private CaptainModule _CaptainModule;

        private List<ShipBadgeProvider> _Providers;

        public void Build()
        {
            _Providers = new List<ShipBadgeProvider>(64);

            _ShipModule = Backend.SharedLogic.GetModule<ShipModule>();
            _CurrencyModule = Backend.SharedLogic.GetModule<CurrencyModule>();
            _CaptainModule = Backend.SharedLogic.GetModule<CaptainModule>();

            _ShipModule.OnHangarChanged.Subscribe(() => { Refresh(); });
            _CurrencyModule.OnSoftChanged.Subscribe(() => { Refresh(); });
            _CaptainModule.OnLevelChanged.Subscribe(() => { Refresh(); });

            DefinitionsContainer.Instance.Defs.ShipDefs.ForEach(a =>
            {
                string shipId = a.Id;
                // Ship ids must be unique, because BadgeNotifications rejects a duplicate path.
                string path = "Ship/Purchase/" + shipId;

                ShipBadgeProvider provider = new ShipBadgeProvider(path, shipId);
                _Providers.Add(provider);
                BadgeNotifications.AddProvider(provider);
            });

            Refresh();
        }

        private void Refresh()
        {
            // The owned-ship list is read once per refresh and shared by every provider.
            List<ShipData> purchasedShips = _ShipModule.OwnedShips;
            _Providers.ForEach(a => a.Refresh(purchasedShips, _CurrencyModule, _CaptainModule));
        }
    }
}
