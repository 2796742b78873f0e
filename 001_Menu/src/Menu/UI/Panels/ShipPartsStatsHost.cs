using System.Collections.Generic;
using Menu.UI.Graphs;
using UnityEngine;

namespace Menu.UI.Panels {
	/// <summary>
	/// Builds a row per configured stat of the part type and fills each with the values of the
	/// equipped part and of the part selected in the graph.
	/// </summary>
	public class ShipPartsStatsHost : MonoBehaviour {
		public ShipPartsGraphHost UpgradeHost;
		public ShipStatView StatView;

		private List<ShipStatView> _Stats = new List<ShipStatView>();

		private void Start()
		{
			UpgradeHost.OnSelectedNodeChanged += RefreshStats;
		}

		public void RebuildStats()
		{
			ClearStats();
			BuildStats();
			// Rows must exist before values are pushed to them.
			RefreshStats();
		}

		public void RefreshStats()
		{
			if (UpgradeHost.SelectedNode == null)
			{
				return;
			}

			var shipModelID = Backend.SelectedShip.ShipModelID;
			var upgradeType = ShipUpgradePanel.Instance.UpgradeType;

			var baseStats = UpgradeDataCache.GetBaseStats(shipModelID);
			var currentStats = UpgradeDataCache.GetUpgradeStats(shipModelID, upgradeType, ShipUpgradePanel.Instance.GetEquippedPartId());
			var trackedStats = UpgradeDataCache.GetUpgradeStats(shipModelID, upgradeType, UpgradeHost.SelectedNode.ShipPartId);

			//Remove destroyed items from the list
			_Stats.RemoveAll(a => a == null);

			foreach (ShipStatView statView in _Stats)
				statView.SetTrackedParts(baseStats, currentStats, trackedStats);
		}

		private void ClearStats()
		{
			_Stats.Clear();
			// Destroy is deferred, so the child count stays fixed during this loop.
			for (int i = 0; i < transform.childCount; i++)
				Destroy(transform.GetChild(i).gameObject);
		}

		private void BuildStats()
		{
			var config = UpgradeDataCache.GetViewConfig(Backend.SelectedShip.ShipModelID, ShipUpgradePanel.Instance.UpgradeType);
			if (config != null)
			{
				foreach (var stat in config.SelectedFields)
				{
					var view = Instantiate(StatView, transform);
					view.SetTrackedStat(stat);
					_Stats.Add(view);
				}
			}
		}
	}
}
