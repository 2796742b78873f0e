/*
 * Keeps one WeaponStatView per field listed in the view config for the equipped weapon.
 * RebuildStats replaces the views, and selection changes on the upgrade host trigger RefreshStats.
 * RefreshStats reads the base stats, the current upgrade stats and the next upgrade stats from
 * UpgradeWeaponDataCache and hands all three to every view.
 */
using System.Collections.Generic;
using CommonProtocol;
using Menu.UI.Graphs;
using DraviBex.SharedLogic.Modules;
using Tools;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.Serialization;

namespace Menu.UI.Panels {
	public class WeaponsStatsHost : MonoBehaviour {
		public WeaponsUpgradeHost UpgradeHost;
		public WeaponStatView StatView;

		private List<WeaponStatView> _Stats = new List<WeaponStatView>();
		
		private void Start()
		{
			UpgradeHost.OnSelectedNodeChanged += RefreshStats;
		}


		public void RebuildStats()
		{
			ClearStats();
			BuildStats();
			RefreshStats();
		}

		public void RefreshStats()
		{
			var shipModelID = Backend.SelectedShip.ShipModelID;

			if (UpgradeHost.SelectedNode == null)
			{
				return;
			}

			// With no matching weapon, both indices stay 0, so every delta is zero.
			var upgradeIndex = 0;
			var weaponIndex = 0;
			var weaponSubtype = WeaponsUpgradeHost.Instance.ShipWeaponDefs[UpgradeHost.SelectedNode.WeaponModelID].WeaponSubtype;

			var weapon = Backend.SelectedShip.Weapons.Find(x => x.WeaponModelID == UpgradeHost.SelectedNode.WeaponModelID);

			if (weapon != null)
			{
				upgradeIndex = weapon.WeaponUpgradeIndex;
				// The next index is capped at WeaponUpgradeCount. Example: current index 2 gives 3
				// unless the count is lower.
				weaponIndex = Mathf.Min(ShipModule.WeaponUpgradeCount, weapon.WeaponUpgradeIndex + 1);
			}

			var baseStats = UpgradeWeaponDataCache.GetBaseStats(shipModelID, ShipUpgradePanel.Instance.GetEquippedPartId(), weaponSubtype);
			var currentStats = UpgradeWeaponDataCache.GetUpgradeStats(shipModelID, WeaponsUpgradeHost.Instance.GetCurrenWeapon(), weaponSubtype, upgradeIndex);
			var upgradeStats = UpgradeWeaponDataCache.GetUpgradeStats(shipModelID, WeaponsUpgradeHost.Instance.GetCurrenWeapon(), weaponSubtype, weaponIndex);

			//Remove destroyed items from the list
			_Stats.RemoveAll(a => a == null);

			foreach (WeaponStatView statView in _Stats)
				statView.SetTrackedParts(baseStats, currentStats, upgradeStats);
		}

		private void ClearStats()
		{
			// Destroy is deferred to the end of the frame, so old children still exist while
			// BuildStats adds new ones. Clearing the list first keeps only the new views tracked.
			_Stats.Clear();
			for (int i = 0; i < transform.childCount; i++) 
				Destroy(transform.GetChild(i).gameObject);
		}

		private void BuildStats()
		{
			var shipModelID = Backend.SelectedShip.ShipModelID;

			var config = UpgradeWeaponDataCache.GetViewConfig(shipModelID, ShipUpgradePanel.Instance.GetEquippedPartId());
			// A null config leaves the host with no stat views.
			if (config != null)
			{
				foreach (var stat in config.SelectedFields)
				{
					var view = Instantiate(StatView, transform);
					// The stat name is set before RefreshStats supplies the parts, which the
					// view's value lookup needs.
					view.SetTrackedStat(stat);
					_Stats.Add(view);
				}
			}
		}
	}
}
