/*
 * Shows owned and needed blueprints for the selected weapon as "available/needed". The block is
 * visible only when the node is equipped and not yet upgraded, which matches when
 * ShipWeaponsUpgradeView asks for blueprints. Refresh subscribes to selection changes and creates
 * a small preview on its first call. The inventory module is resolved on the first Refresh that
 * has a selected node.
 */
using CommonProtocol;
using Menu.UI.Graphs;
using DraviBex.SharedLogic;
using DraviBex.SharedLogic.Modules;
using DraviBex.SharedLogicBase;
using DraviBex.SharedLogicClient;
using Tools;
using UnityDI;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.UI;

namespace Menu.UI.Panels {
	public class WeaponBlueprintPriceView : MonoBehaviour {
		public WeaponsUpgradeHost UpgradeHost;

		public RectTransform BlueprintViewHost;
		public RectTransform ItemViewHost;
		public Text BPCountText;
		public BlueprintPreview BlueprintPreview;

		private InventoryModule _InventoryModule;
		private BlueprintPreview _BlueprintPreview;
		private bool _Initialized;

		private void Initialize()
		{
			if (_Initialized) 
				return;
			
			_Initialized = true;
			UpgradeHost.OnSelectedNodeChanged += Refresh;

			// The preview prefab is instantiated once under ItemViewHost and reused by every
			// Refresh.
			_BlueprintPreview = Instantiate(BlueprintPreview, ItemViewHost);
			_BlueprintPreview.PreviewSize = ItemPreviewSize.Small;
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

			if (_InventoryModule == null)
			{
				var sharedLogic = ContainerHolder.Container.Resolve<ISharedLogic>();
				_InventoryModule = sharedLogic.GetModule<InventoryModule>();
			}

			var weaponDef = WeaponsUpgradeHost.Instance.ShipWeaponDefs[node.WeaponModelID];
			// Hidden for unequipped or fully upgraded weapons, where no blueprints are needed.
			var visible = node.Equipped && node.Upgraded == false;
			BlueprintViewHost.gameObject.SetActive(visible);

			if (visible)
			{
				var needed = ShipModule.WeaponUpgradeBlueprintCount;
				var available = _InventoryModule.GetItemCount(weaponDef.BlueprintId);

				// Example: 3 owned against 5 needed shows "3/5" in gray; 5 or more shows it in
				// white.
				var color = available >= needed ? Color.white : Color.gray;

				_BlueprintPreview.Refresh(weaponDef.BlueprintId, 1);

				BPCountText.text = string.Format("{0}/{1}", available, needed);
				BPCountText.color = color;
			}
		}
	}
}
