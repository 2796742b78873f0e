/*
 * Shows the selected weapon's label: the panel's upgrade text followed by "MK-" and a Roman
 * numeral from Utils.ToRomanString. The label updates whenever the weapon host's selection
 * changes, but that subscription starts only on the first Refresh call.
 */
using CommonProtocol;
using Menu.UI.Graphs;
using UnityEngine;
using UnityEngine.UI;

namespace Menu.UI.Panels {
	public class ShipWeaponDescription : MonoBehaviour {

		public WeaponsUpgradeHost UpgradeHost;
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

			var ship = Backend.SelectedShip;
			var weapon = ship.Weapons.Find(x => x.WeaponModelID == node.WeaponModelID);

			// A weapon the ship does not carry counts as index 0. Example: index 0 passes 1 to
			// ToRomanString, and index 2 passes 3.
			var weaponIndex = 0;
			
			if (weapon != null)
			{
				weaponIndex = weapon.WeaponUpgradeIndex;
			}

			var upgrade = ShipUpgradePanel.GetUpgradeText(ShipUpgradePanel.Instance.UpgradeType) + " MK-" + Utils.ToRomanString(weaponIndex + 1);
			PartName.text = upgrade;
		}
	}
}
