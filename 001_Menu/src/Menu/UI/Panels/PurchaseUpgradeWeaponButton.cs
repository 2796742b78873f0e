using System;
using Menu.UI.Graphs;
using DraviBex.SharedLogic.Modules;
using UnityEngine;
using UnityEngine.UI;

namespace Menu.UI.Panels {
	/// <summary>
	/// Main button of the weapons view. It shows what a click does for the selected weapon (Buy or
	/// Upgrade with the price, Equip, or nothing once fully upgraded); the view handles the click.
	/// </summary>
	public class PurchaseUpgradeWeaponButton : MonoBehaviour {
		[Header("Settings")]
		public WeaponsUpgradeHost UpgradeHost;

		[Header("Content")]
		public RectTransform StatesHost;
		public Text SoftPrice;
		public Text HardPrice;

		private Button _Button;
		private bool _Initialized;

		public event Action OnClick;

		private void Initialize()
		{
			if (_Initialized)
				return;

			_Initialized = true;
			_Button = GetComponent<Button>();
			_Button.onClick.AddListener(() =>
			{
				if (OnClick != null)
					OnClick();
			});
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

			var weaponDef = UpgradeHost.ShipWeaponDefs[node.WeaponModelID];
			_Button.interactable = !(node.Equipped && node.Upgraded);

			if (node.Purchased == false)
			{
				SetPrice(weaponDef.PriceSoft, weaponDef.PriceHard);
				ActivateState("Buy");
			}
			else if (node.Equipped == false)
			{
				SetPrice(0, 0);
				ActivateState("Equip");
			}
			else if (node.Upgraded == false)
			{
				// The price of the next step: a weapon at index 2 shows the price of index 3.
				var weapon = Backend.SelectedShip.Weapons.Find(x => x.WeaponModelID == node.WeaponModelID);
				var nextIndex = weapon.WeaponUpgradeIndex + 1;
				SetPrice(ShipModule.GetWeaponUpgradeSoft(weaponDef, nextIndex), ShipModule.GetWeaponUpgradeHard(weaponDef, nextIndex));
				ActivateState("Upgrade");
			}
			else
			{
				SetPrice(0, 0);
				ActivateState("Upgraded");
			}
		}

		private void SetPrice(int softPrice, int hardPrice)
		{
			SoftPrice.text = softPrice.ToSpacedString();
			HardPrice.text = hardPrice.ToSpacedString();
			// Only the currencies the price asks for are shown, so states without a price show none.
			SoftPrice.gameObject.SetActive(softPrice > 0);
			HardPrice.gameObject.SetActive(hardPrice > 0);
		}

		private void ActivateState(string state)
		{
			for (int i = 0; i < StatesHost.childCount; i++)
			{
				StatesHost.GetChild(i).gameObject.SetActive(StatesHost.GetChild(i).name == state);
			}
		}
	}
}
