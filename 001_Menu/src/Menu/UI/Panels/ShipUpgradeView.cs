using UnityEngine;

namespace Menu.UI.Panels {
	/// <summary>
	/// One view of the upgrade panel: parts or weapons. The panel shows the view that fits the
	/// chosen upgrade type and refreshes it.
	/// </summary>
	public abstract class ShipUpgradeView : MonoBehaviour {
		public abstract void RefreshView();
	}
}
