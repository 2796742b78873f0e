/*
 * Fills a ship prefab loaded from Resources with the parts and weapon views named in a ShipData
 * record. Construct loads the prefab at Prefabs/Ships/{model}/{model} and initializes its
 * ShipController with the ship type from the matching ShipDef. It then hands the ShipView on the
 * prefab's first child to ConstructShip for the chassis, deck, structure and LOD models, and to
 * ConstructWeapons for the weapon views. Nothing is instantiated: every change goes to the object
 * Resources.Load returned, and that same object is returned.
 */
using CommonProtocol;
using DraviBex.SharedLogic.Modules;
using System.Collections.Generic;
using UnityDI;
using UnityEngine;

public static class ShipConstructor 
{
    public const string ShipPath = "Prefabs/Ships/";
    public const string WeaponPath = "Prefabs/Ships/Weapons/";
    public const string WeaponPathViews = "Prefabs/Ships/Weapons/Views/";
    public const string AbilityPath = "ability/";

    public static ShipController Construct(ShipData shipData)
    {
        string modelPath = ShipPath + shipData.ShipModelID + "/";
        string prefabPath = modelPath + shipData.ShipModelID;
        ShipController shipController = Resources.Load<ShipController>(prefabPath);

        DefinitionsContainer definitionsContainer = ContainerHolder.Container.Resolve<DefinitionsContainer>();
        ShipDef shipDef = definitionsContainer.Defs.ShipDefDict[shipData.ShipModelID];
        var weaponDefs = definitionsContainer.Defs.ShipWeaponDefDict;

        ShipController shipControllerClone = shipController.GetComponent<ShipController>();
        shipControllerClone.Initialize(shipDef.ShipType, shipData.ShipModelID);
        // The ShipView must sit on the prefab's first child; GetChild(0) throws if the prefab has
        // no children.
        ShipView shipView = shipController.transform.GetChild(0).GetComponent<ShipView>();
        ConstructShip(shipView, shipData);
        ConstructWeapons(shipView, shipData, weaponDefs);

        return shipController;
    }

    static void ConstructShip(ShipView shipView, ShipData shipData)
    {
        string modelPath = ShipPath + shipData.ShipModelID + "/";
        // Each part sits in a subfolder of the model folder, so model M with chassis C loads
        // Prefabs/Ships/M/chassis/C. The LOD model is always the fixed lod_02 asset.
        string chassisPath = modelPath + "chassis/" + shipData.ShipChassisID;
        string deckPath = modelPath + "deck/" + shipData.ShipDeckID;
        string structurePath = modelPath + "structure/" + shipData.ShipStructureID;
        string lodPath = modelPath + "lod_02";
        
        var chassis = Resources.Load<GameObject>(chassisPath);
        var deck = Resources.Load<GameObject>(deckPath);
        var structure = Resources.Load<GameObject>(structurePath);
        var lod = Resources.Load<GameObject>(lodPath);

        // Resources.Load returns null for a missing asset, so a missing part leaves its field null
        // instead of failing.
        shipView.Chassis = chassis;
        shipView.Deck = deck;
        shipView.Structure = structure;
        shipView.Lod = lod;
    }

    static void ConstructWeapons(ShipView shipView, ShipData shipData, Dictionary<string, ShipWeaponDef> shipWeaponDefs)
    {
        var weaponData = new Dictionary<WeaponType, WeaponData>();
        
        // Each equipped weapon type maps to an index into shipData.Weapons, giving one WeaponData
        // per type.
        shipData.EquippedWeapons.Keys.ForEach(a => 
        {
            var data = shipData.Weapons[shipData.EquippedWeapons[a]];
            weaponData.Add(a, data);
        });

        var weaponResources = new Dictionary<WeaponType, GameObject>();
        weaponData.ForEach(a => 
        {
            // A weapon model id absent from the weapon definitions throws here.
            var def = shipWeaponDefs[a.Value.WeaponModelID];
            var resources = Resources.Load<GameObject>(GetWeaponPath(def));
            weaponResources.Add(a.Key, resources);
        });

        // Only the four types handled below are assigned; a slot whose type is not equipped is
        // cleared.
        shipView.Turret = null;
        shipView.TorpedoLauncher = null;
        shipView.RocketLauncher = null;
        shipView.Aviation = null;
        if (weaponResources.ContainsKey(WeaponType.Cannon))
        {
            shipView.Turret = weaponResources[WeaponType.Cannon];
        }

        if (weaponResources.ContainsKey(WeaponType.Torpedo))
        {
            shipView.TorpedoLauncher = weaponResources[WeaponType.Torpedo];
        }

        if (weaponResources.ContainsKey(WeaponType.Rocket))
        {
            shipView.RocketLauncher = weaponResources[WeaponType.Rocket];
        }

        if (weaponResources.ContainsKey(WeaponType.Aviation))
        {
            shipView.Aviation = weaponResources[WeaponType.Aviation];
        }
    }

    /// <summary>
    /// View prefabs live in a folder named after the view id: view V gives
    /// Prefabs/Ships/Weapons/Views/V/V.
    /// </summary>
    static string GetWeaponPath(ShipWeaponDef weaponDef)
    {
        return WeaponPathViews + weaponDef.WeaponViewID + "/" + weaponDef.WeaponViewID;
    }
}
