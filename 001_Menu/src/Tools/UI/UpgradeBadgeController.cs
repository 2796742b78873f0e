/*
 * Keeps purchase badges for the upgrades of the currently selected ship. It creates one
 * UpgradeBadgeProvider per ship part and per weapon defined for that ship model, under
 * "Ship/Upgrade/<menu>/<id>". Build caches the modules, subscribes, creates the providers and
 * refreshes once. When the selected ship changes, the old providers are removed from
 * BadgeNotifications and a new set is built, while ship modifications and soft or hard currency
 * changes only recompute values. Parts read one of three upgrade graphs built per ship model to
 * decide lock state; weapons get no graph.
 */
using CommonProtocol;
using GraphTool;
using DraviBex.SharedLogic.Modules;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Tools.UI
{
    public class UpgradeBadgeController : MonoBehaviour, IBadgeController
    {
        private ShipModule _ShipModule;
        private CurrencyModule _CurrencyModule;
        private GraphInfo _ChassisGraph;
        private GraphInfo _DeckGraph;
        private GraphInfo _StructureGraph;
        /// <summary>
        /// Selected ship id the current providers were built for; starts null.
        /// </summary>
        private string _LastSelectedShipId;

        private List<UpgradeBadgeProvider> _Providers;

        public void Build()
        {
            _Providers = new List<UpgradeBadgeProvider>(64);

            _ShipModule = Backend.SharedLogic.GetModule<ShipModule>();
            _CurrencyModule = Backend.SharedLogic.GetModule<CurrencyModule>();

            // A selection event rebuilds only when the id differs from the one the providers were
            // built for.
            _ShipModule.OnSelectedShipChanged.Subscribe(() => { RebuildUpgradeProviders(); });
            _ShipModule.OnShipModified.Subscribe(_ => { Refresh(); });

            _CurrencyModule.OnSoftChanged.Subscribe(() => { Refresh(); });
            _CurrencyModule.OnHardChanged.Subscribe(() => { Refresh(); });

            BuildUpgradeProviders();
            Refresh();
        }

        private void RebuildUpgradeProviders()
        {
            // The same check as in BuildUpgradeProviders is needed here, because otherwise an
            // unchanged selection would clear the providers and then skip building new ones,
            // leaving no badges.
            if (_LastSelectedShipId != _ShipModule.SelectedShipID)
            {
                CleanUpgradeProviders();
                BuildUpgradeProviders();
                Refresh();
            }
        }

        private void CleanUpgradeProviders()
        {
            // Removing each provider by path from the global registry stops widgets from counting
            // the previous ship's upgrades.
            _Providers.ForEach(a => BadgeNotifications.RemoveProvider(a.Path));
            _Providers.Clear();
        }

        private void BuildUpgradeProviders()
        {
            if (_LastSelectedShipId != _ShipModule.SelectedShipID)
            {
                BuildShipParts();
                BuildShipWeapons();

                // Stored after both builds; the comparison uses SelectedShipID, while parts and
                // weapons are filtered by the selected ship's ShipModelID.
                _LastSelectedShipId = _ShipModule.SelectedShipID;
            }
        }

        private void BuildShipParts()
        {
            ShipData selectedShip = _ShipModule.SelectedShip;

            // Graph ids are the model id plus "_chassis", "_deck" or "_structure".
            string chassisGraphId = selectedShip.ShipModelID + "_chassis";
            string deckGraphId = selectedShip.ShipModelID + "_deck";
            string structureGraphId = selectedShip.ShipModelID + "_structure";

            _ChassisGraph = GraphLinkConstructor.ConstructGraph(GraphType.ShipUpgrade, chassisGraphId);
            _DeckGraph = GraphLinkConstructor.ConstructGraph(GraphType.ShipUpgrade, deckGraphId);
            _StructureGraph = GraphLinkConstructor.ConstructGraph(GraphType.ShipUpgrade, structureGraphId);

            // Only parts whose ShipId equals the selected model are used; the path contains the
            // part type's enum name, as in "Ship/Upgrade/Deck/<id>".
            DefinitionsContainer.Instance.Defs.ShipPartDefs.Where(a => a.ShipId == selectedShip.ShipModelID).ForEach(a =>
            {
                string partId = a.Id;
                var partType = a.PartType;
                string path = "Ship/Upgrade/" + partType + "/" + partId;

                UpgradeBadgeProvider provider = new UpgradeBadgeProvider(path, partId, true);
                _Providers.Add(provider);
                BadgeNotifications.AddProvider(provider);
            });
        }

        private void BuildShipWeapons()
        {
            ShipData selectedShip = _ShipModule.SelectedShip;

            DefinitionsContainer.Instance.Defs.ShipWeaponDefs.Where(a => a.ShipId == selectedShip.ShipModelID).ForEach(a =>
            {
                string partId = a.Id;
                // The weapon type selects the menu segment of the path, either MainWeapon or
                // SecondaryWeapon.
                UpgradeMenuType menuType = GetMenuType(a.WeaponType);
                string path = "Ship/Upgrade/" + menuType + "/" + partId;

                // false marks a weapon, so the provider reads a weapon definition and is given no
                // graph.
                UpgradeBadgeProvider provider = new UpgradeBadgeProvider(path, partId, false);
                _Providers.Add(provider);
                BadgeNotifications.AddProvider(provider);
            });
        }

        private void Refresh()
        {
            ShipData selectedShip = _ShipModule.SelectedShip;
            // Each provider receives the graph for its part type; weapons receive null.
            _Providers.ForEach(a => a.Refresh(selectedShip, _CurrencyModule, GetGraph(a)));
        }

        private GraphInfo GetGraph(UpgradeBadgeProvider provider)
        {
            // Weapons get null because the weapon branch of UpgradeBadgeProvider.GetValue never
            // reads the graph.
            if (provider.IsShipPart)
            {
                switch (provider.UpgradePartType)
                {
                    case ShipPartType.Chassis:
                        return _ChassisGraph;
                    case ShipPartType.Deck:
                        return _DeckGraph;
                    case ShipPartType.Structure:
                        return _StructureGraph;
                    default:
                        return null;
                }
            }
            else
            {
                return null;
            }
        }

        private UpgradeMenuType GetMenuType(WeaponType weaponType)
        {
            // Cannon, Mortar and any unlisted type go to MainWeapon, while Bow and Rocket go to
            // SecondaryWeapon.
            switch (weaponType)
            {
                case WeaponType.Cannon:
                    return UpgradeMenuType.MainWeapon;
                case WeaponType.Bow:
                    return UpgradeMenuType.SecondaryWeapon;
                case WeaponType.Rocket:
                    return UpgradeMenuType.SecondaryWeapon;
                case WeaponType.Mortar:
                    return UpgradeMenuType.MainWeapon;
                default:
                    return UpgradeMenuType.MainWeapon;
            }
        }
    }
}
