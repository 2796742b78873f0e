using System;
using Menu.UI.Graphs;
using UnityEngine;
using UnityEngine.UI;

namespace Menu.UI.Panels {
	/// <summary>
	/// Main button of the parts view. It shows what a click does for the selected part (Buy with
	/// its price, Equip, or nothing for a locked or equipped part); the view handles the click.
	/// </summary>
	public class PurchaseUpgradePartButton : MonoBehaviour {
		[Header("Settings")]
		public ShipPartsGraphHost UpgradeHost;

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

			// The view's click handler does not check the lock, so a locked part is stopped here
			// until one of its parent parts is bought.
			_Button.interactable = node.Purchased ? !node.Equipped : !node.Locked;

			if (node.Purchased)
			{
				SetPrice(0, 0);
				ActivateState(node.Equipped ? "Equipped" : "Equip");
			}
			else if (node.Locked)
			{
				SetPrice(0, 0);
				ActivateState("Locked");
			}
			else
			{
				SetPrice(node.ViewedDef.PriceSoft, node.ViewedDef.PriceHard);
				ActivateState("Buy");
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
