using Menu.UI.Graphs;
using UnityEngine;
using UnityEngine.UI;

namespace Menu.UI.Panels {
	/// <summary>
	/// Shows the part type and the MK grade of the part selected in the graph.
	/// </summary>
	public class ShipPartDescription : MonoBehaviour {

		public ShipPartsGraphHost UpgradeHost;
		public Text PartName;

		private bool _Initialized;

		private void Initialize()
		{
			if (_Initialized)
				return;

			_Initialized = true;
			UpgradeHost.OnSelectedNodeChanged += Refresh;
		}
		private void OnDestroy()
		{
			UpgradeHost.OnSelectedNodeChanged -= Refresh;
		}

		public void Refresh()
		{
			Initialize();

			var node = UpgradeHost.SelectedNode;
			if (node == null)
				return;

			// The grade is the node's depth, zero-based as on the node itself: depth 1 is MK-II.
			PartName.text = ShipUpgradePanel.GetUpgradeText(ShipUpgradePanel.Instance.UpgradeType) + " MK-" + Utils.ToRomanString(node.Depth + 1);
		}
	}
}
