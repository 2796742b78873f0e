/*
 * Builds one node widget under this transform for each weapon definition of the selected ship,
 * keeping main weapons or secondary weapons according to the ShipUpgradePanel mode. Selecting a
 * node, by click or by SelectDefault matching the equipped weapon, highlights it and equips that
 * weapon on the viewed ship data. If the ship has no data entry for the weapon, one is added with
 * upgrade index 0. The ship data is then passed back to HangarController and the ship view is
 * refreshed. RebuildWidgets runs clear, build and default selection in that order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CommonProtocol;
using Menu.UI.Panels;
using DraviBex.SharedLogic.Modules;
using UnityDI;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Menu.UI.Graphs
{
  public class WeaponsUpgradeHost : SingletonBehaviour<WeaponsUpgradeHost>
  {
    #region Editor fields

    public WeaponUpgradeNodeWidget UpgradeNode;

    /// <summary>
    /// Left empty in the editor, these are filled from the DI container's definitions the first
    /// time widgets are built.
    /// </summary>
    public Dictionary<string, ShipWeaponDef> ShipWeaponDefs;
    public List<ShipWeaponDef> ShipWeaponDefList;

    #endregion

    #region Private fields

    /// <summary>
    /// Holds the nodes in build order. SelectDefault and RefreshSelection search or update only
    /// nodes in this list.
    /// </summary>
    private readonly List<WeaponUpgradeNodeWidget> _Nodes = new List<WeaponUpgradeNodeWidget>();

    private WeaponUpgradeNodeWidget _SelectedNode;

    #endregion

    // ReSharper disable once InconsistentNaming
    public event Action OnSelectedNodeChanged;

    public WeaponUpgradeNodeWidget SelectedNode
    {
      get { return _SelectedNode; }

      set
      {
        // The selection only refreshes and the event only fires on a real change; assigning the
        // current node again does nothing.
        if (_SelectedNode != value)
        {
          _SelectedNode = value;
          RefreshSelection();

          if (OnSelectedNodeChanged != null)
            OnSelectedNodeChanged();
        }
      }
    }

    /// <summary>
    /// SelectDefault searches _Nodes, so it has to run after BuildWidgets has filled the list.
    /// </summary>
    public void RebuildWidgets()
    {
      ClearWidget();
      BuildWidgets();
      SelectDefault();
    }

    public void RefreshWidgets()
    {
      // Destroyed widgets compare equal to null in Unity, so they are dropped before Refresh is
      // called on the remaining nodes.
      _Nodes.RemoveAll(a => a == null);
      _Nodes.ForEach(a => { a.Refresh(); });
      SelectDefault();
    }

    protected override void OnEnable()
    {
      base.OnEnable();

      // The equipped weapon is selected again each time the host becomes enabled.
      SelectDefault();
    }

    #region Building

    private void ClearWidget()
    {
      _Nodes.Clear();

      // Destroy is deferred to the end of the frame, so childCount does not shrink during this
      // loop and every child is reached by index.
      for (int i = 0; i < transform.childCount; i++)
        Destroy(transform.GetChild(i).gameObject);
    }

    private void BuildWidgets()
    {
      if (Utils.IsNullOrEmpty(ShipWeaponDefs))
      {
        ShipWeaponDefs = ContainerHolder.Container.Resolve<DefinitionsContainer>(null).Defs.ShipWeaponDefDict;
      }

      if (Utils.IsNullOrEmpty(ShipWeaponDefList))
      {
        ShipWeaponDefList = ContainerHolder.Container.Resolve<DefinitionsContainer>(null).Defs.ShipWeaponDefs;
      }

      // used as skip if equipped part is not valid
      var currenWeaponId = SingletonBehaviour<ShipUpgradePanel>.Instance.GetEquippedPartId();
      // If the equipped weapon has no base stats, the method returns before building anything and
      // the host is left with no nodes.
      var baseStats = UpgradeWeaponDataCache.GetBaseStats(Backend.SelectedShip.ShipModelID, currenWeaponId, WeaponSubtype.Base);

      if (baseStats == null) // its empty so there is an issue / not yet inited
      {
        return;
      }

      // Main-weapon mode lists only Main weapons; every other menu type lists Sec1 and Sec2
      // weapons.
      var isMain = SingletonBehaviour<ShipUpgradePanel>.Instance.UpgradeType == UpgradeMenuType.MainWeapon;
      var weapons = GetWeapons(ShipWeaponDefList, isMain);

      foreach (var weapon in weapons)
        BuildNode(weapon);
    }

    public void SelectDefault()
    {
      // Each guard below returns silently and leaves the current selection unchanged.
      if (SingletonBehaviour<ShipUpgradePanel>.Instance == null)
      {
        return;
      }
      if (SingletonBehaviour<ShipUpgradePanel>.Instance.UpgradeTypeSet == false)
      {
        return;
      }

      var equippedWeaponId = SingletonBehaviour<ShipUpgradePanel>.Instance.GetEquippedPartId();
      if (equippedWeaponId == null)
      {
        return;
      }

      var selectedNode = _Nodes.FirstOrDefault(a => a.WeaponModelID == equippedWeaponId);

      if (selectedNode == null)
        return;

      SelectedNode = selectedNode;
    }

    public string GetCurrenWeapon()
    {
      return SingletonBehaviour<ShipUpgradePanel>.Instance.GetEquippedPartId();
    }

    public int GetCurrentUpdateIndex()
    {
      var weaponId = SingletonBehaviour<ShipUpgradePanel>.Instance.GetEquippedPartId();

      var shipData = SingletonBehaviour<HangarController>.Instance.ViewedShipData;
      // Looks up the equipped weapon on the viewed ship's data to read its stored upgrade index.
      var weaponData = shipData.Weapons.Find(x => x.WeaponModelID == weaponId);
      
      return weaponData.WeaponUpgradeIndex;
    }

    public static string GetUpgradeName(string weapon,  int index)
    {
      // For example, weapon "gun" with index 2 gives "gun_2".
      return  weapon + "_" + index;
    }

    private void OnNodeClicked(WeaponUpgradeNodeWidget node)
    {
      SelectedNode = node;
    }

    private void BuildNode(ShipWeaponDef weapon)
    {
      var nodeWidget = Instantiate(UpgradeNode, transform);

      _Nodes.Add(nodeWidget);

      nodeWidget.WeaponModelID = weapon.Id;
      // Clicks go through the SelectedNode setter, so they trigger the same highlighting and
      // equipping as SelectDefault.
      nodeWidget.OnClick += OnNodeClicked;
      nodeWidget.Refresh();
    }

    #endregion

    #region Selection/Equipment

    private void RefreshSelection()
    {
      // Only the node equal to SelectedNode is marked selected; every other node is cleared.
      _Nodes.ForEach(a => { a.SetSelected(a == SelectedNode); });

      var shipData = SingletonBehaviour<HangarController>.Instance.ViewedShipData;
      var selectedWeapon = SelectedNode.WeaponModelID;
      var weaponDataIndex = shipData.Weapons.FindIndex(x => x.WeaponModelID == selectedWeapon);
      ShipWeaponDef weaponDef = null;

      // A weapon the ship does not own yet is appended with upgrade index 0, and its index becomes
      // the last position in the list.
      if (weaponDataIndex < 0)
      {
        // Simple add first weapon
        weaponDef = ShipWeaponDefs[selectedWeapon];

        var wdata = new CommonProtocol.WeaponData()
        {
          WeaponModelID = weaponDef.Id,
          WeaponUpgradeIndex = 0
        };

        shipData.Weapons.Add(wdata);
        weaponDataIndex = shipData.Weapons.Count - 1;
      }

      var weaponData = shipData.Weapons[weaponDataIndex];
      weaponDef = ShipWeaponDefs[weaponData.WeaponModelID];

      switch (SingletonBehaviour<ShipUpgradePanel>.Instance.UpgradeType)
      {
        case UpgradeMenuType.MainWeapon:
          // The slot is cleared before the weapon is added, so this menu leaves just the new
          // weapon equipped. The stored value is its index in shipData.Weapons.
          shipData.EquippedWeapons.Remove(WeaponType.Main);
          shipData.EquippedWeapons.Add(weaponDef.WeaponType, weaponDataIndex);
          break;

        case UpgradeMenuType.SecondaryWeapon:
          // Both secondary slots are freed, so only one secondary weapon stays equipped, under its
          // own WeaponType.
          shipData.EquippedWeapons.Remove(WeaponType.Sec1);
          shipData.EquippedWeapons.Remove(WeaponType.Sec2);
          shipData.EquippedWeapons.Add(weaponDef.WeaponType, weaponDataIndex);
          break;

        case UpgradeMenuType.Ship:
        // Ship and Base menus change no equipment, but the ship data is still pushed and the view
        // refreshed below.
        case UpgradeMenuType.Base:
        default:
          break;
      }

      // Apply changes
      SingletonBehaviour<HangarController>.Instance.SetShipData(shipData);
      SingletonBehaviour<HangarController>.Instance.RefreshShipView();
    }

    private List<ShipWeaponDef> GetWeapons(List<ShipWeaponDef> weapons, bool isMain)
    {
      // The capacity is taken from the source list, so filtering never has to grow the result.
      var result = new List<ShipWeaponDef>(weapons.Capacity);
      var currentShipId = Backend.SelectedShip.ShipModelID;

      foreach (var weapon in weapons)
      {
        // Definitions for other ship models are skipped before the weapon type is checked.
        if (weapon.ShipId != currentShipId)
          continue;

        if (isMain)
        {
          switch (weapon.WeaponType)
          {
            case WeaponType.Main:
              result.Add(weapon);
              break;
          }
        }
        else
        {
          switch (weapon.WeaponType)
          {
            case WeaponType.Sec1:
            case WeaponType.Sec2:
              result.Add(weapon);
              break;
          }
        }
      }

      return result;
    }

    #endregion
  }
}
