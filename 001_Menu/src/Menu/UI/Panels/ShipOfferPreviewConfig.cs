/*
 * Singleton asset that lists ship offers with the parts used to preview them. GetRandomOffer picks
 * uniformly among the offers whose ShipId the player does not own. It returns null when every
 * listed ship is owned or the list is empty. GetShipData builds a ShipData from the offer's ship
 * definition and replaces its parts with only the offer's chassis, deck and structure.
 */
using System.Collections.Generic;
using System.Linq;
using Menu.UI.Panels;
using DraviBex.SharedLogic;
using CommonProtocol;
using Tools;
using UnityEngine;

namespace Menu.UI.Panels
{
    public class ShipOfferPreviewConfig : SingletonScriptableObject<ShipOfferPreviewConfig>
    {
        public List<ShipOfferData> ShipOffers;

        [System.Serializable]
        public class ShipOfferData
        {
            [Header("General")]
            public string ShipId;

            [Header("Preview")]
            public string ChassisId;
            public string DeckId;
            public string StructureId;
        }

        public ShipOfferData GetRandomOffer()
        {
            var shipModule = Backend.SharedLogic.GetModule<DraviBex.SharedLogic.Modules.ShipModule>();
            // Owned ids are compared by ShipModelID against each offer's ShipId.
            var ownedShipIds = shipModule.OwnedShips.Select(a => a.ShipModelID).ToList();
            var availableOffers = ShipOffers.Where(a => ownedShipIds.Contains(a.ShipId) == false).ToList();
            if (availableOffers.Count == 0)
            {
                return null;
            }
            // The int overload of Random.Range excludes the upper bound, so with 3 offers the
            // index is 0, 1 or 2.
            return availableOffers[Random.Range(0, availableOffers.Count)];
        }

        public ShipData GetShipData(ShipOfferData shipOfferData)
        {
            var shipModule = Backend.SharedLogic.GetModule<DraviBex.SharedLogic.Modules.ShipModule>();
            var shipDef = SingletonBehaviour<DefinitionsContainer>.Instance.Defs.ShipDefDict[shipOfferData.ShipId];
            ShipData shipData = shipModule.CreateShipData(shipDef);
            // Parts created by CreateShipData are dropped, so the list holds exactly chassis, deck
            // and structure, in that order.
            shipData.Parts.Clear();
            shipData.Parts.Add(shipOfferData.ChassisId);
            shipData.Parts.Add(shipOfferData.DeckId);
            shipData.Parts.Add(shipOfferData.StructureId);
            // The three part ids are also stored in their dedicated fields, matching the Parts
            // list.
            shipData.ShipChassisID = shipOfferData.ChassisId;
            shipData.ShipDeckID = shipOfferData.DeckId;
            shipData.ShipStructureID = shipOfferData.StructureId;
            return shipData;
        }
    }
}
