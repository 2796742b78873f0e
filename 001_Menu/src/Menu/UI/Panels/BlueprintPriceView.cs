using Menu.UI.Graphs;
using DraviBex.SharedLogic.Modules;
using DraviBex.SharedLogicBase;
using UnityDI;
using UnityEngine;
using UnityEngine.UI;

namespace Menu.UI.Panels {
	/// <summary>
	/// Shows the blueprints a part needs; visible only for a part not yet bought that needs any.
	/// </summary>
	public class BlueprintPriceView : MonoBehaviour {
		public ShipPartsGraphHost UpgradeHost;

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

			// The preview is instantiated once, on first Initialize, under ItemViewHost.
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

			var partDef = node.ViewedDef;
			// Blueprints are spent when the part is bought, so a bought part shows none.
			var visible = node.Purchased == false && partDef.BlueprintCount > 0;
			BlueprintViewHost.gameObject.SetActive(visible);

			if (visible)
			{
				var needed = partDef.BlueprintCount;
				var available = _InventoryModule.GetItemCount(partDef.BlueprintId);

				// Gray marks a shortage, e.g. "1/3"; white means the purchase has its blueprints.
				var color = available >= needed ? Color.white : Color.gray;

				_BlueprintPreview.Refresh(partDef.BlueprintId, 1);

				BPCountText.text = string.Format("{0}/{1}", available, needed);
				BPCountText.color = color;
			}
		}
	}
}
