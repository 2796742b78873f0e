/*
 * Draws one ship part upgrade node: a grade label, a preview sprite, background colour, lock
 * overlay, equip frame, selection frame and a notification badge. Initialize runs at most once and
 * only after the backend is initialized. It resolves the ship module and definitions from the DI
 * container and wires the button to raise OnClick with this widget. Refresh works out Locked,
 * Equipped and Purchased from the selected ship's bought parts and the upgrade panel singleton,
 * then repaints. It reads GraphNode, Depth, UpgdareIndex and UpgradeCount, so the caller sets
 * those before calling it.
 */
using Menu.UI.Graphs;
using System;
using System.Linq;
using UnityDI;
using UnityEngine;
using UnityEngine.UI;
using Tools;
using Tools.UI;
using GraphTool;
using DraviBex.SharedLogicBase;
using DraviBex.SharedLogic.Modules;

namespace Menu.UI.Panels
{
    public class UpgradeNodeWidget : MonoBehaviour
    {
        [Header("Content")]
        public Button Button;
        public Text GradeName;
        public Image NodeBackground;
        public Image PartView;
        public Image SelectionFrame;
        public Image EquipFrame;
        public Image LockOverlay;
        public BadgeNotificationWidget BadgeNotificationWidget;

        /// <summary>
        /// Guards Initialize so the click listener is added once, even though Start, OnEnable and
        /// Refresh all call it.
        /// </summary>
        private bool _Initialized;
        private DefinitionsContainer _Definitions;

        private ShipModule _ShipModule;

        private const int MaxCountUpgrade = 3;

        public event Action<UpgradeNodeWidget> OnClick;

        public int Depth { get; set; }
        public int UpgdareIndex { get; set; }
        public int UpgradeCount { get; set; }

        public GraphNode GraphNode { get; set; }

        public string ShipPartId
        {
            get { return GraphNode.Id; }
        }

        public ShipPartDef ViewedDef { get; private set; }

        public bool Purchased { get; private set; }

        public bool Equipped { get; private set; }

        public bool Locked { get; private set; }

        private void Start()
        {
            Initialize();
        }

        /// <summary>
        /// If the backend is not initialized at enable time, this does nothing and a later Start or
        /// Refresh call retries.
        /// </summary>
        private void OnEnable()
        {
            Initialize();
        }

        private void Initialize()
        {
            if (!_Initialized && Backend.Initialized)
            {
                _Initialized = true;

                var sl = UnityDI.ContainerHolder.Container.Resolve<ISharedLogic>();
                _ShipModule = sl.GetModule<ShipModule>();
                _Definitions = UnityDI.ContainerHolder.Container.Resolve<DefinitionsContainer>();

                Button.onClick.AddListener(() =>
                {
                    if (OnClick != null)
                    {
                        OnClick(this);
                    }
                });

                BadgeNotificationWidget.gameObject.SetActive(true);
            }
        }

        public void Refresh()
        {
            Initialize();

            ViewedDef = _Definitions.Defs.ShipPartDefDict[ShipPartId];

            Locked = CheckLocked(GraphNode);
            Equipped = CheckEquipped();
            Purchased = CheckPurchased(ShipPartId);

            var textColor = GetTextColor(ViewedDef);
            var backgroundColor = GetBackgroundColor(ViewedDef, Purchased);

            // Depth is zero-based, so depth 0 shows "MK-" followed by the Roman form of 1.
            GradeName.text = "MK-" + Utils.ToRomanString(Depth + 1);
            GradeName.color = textColor;

            var upgradeMenuType = SingletonBehaviour<ShipUpgradePanel>.Instance.UpgradeType;

            // Consecutive menu type values give offsets three apart. For example, a type whose
            // underlying value is 3 gives offset 3.
            int offset = ((int)upgradeMenuType - 2) * 3;
            int delta = 0;
            // With three upgrades, indices 0, 1 and 2 map to deltas 1, 0 and 2. With two upgrades,
            // indices 0 and 1 map to 1 and 2. Any other count or index keeps delta 0. Example:
            // offset 3, count 3, index 0 gives preview 4.
            if (UpgradeCount == 3)
            {
                switch (UpgdareIndex)
                {
                    case 0:
                        delta = 1;
                        break;
                    case 1:
                        delta = 0;
                        break;
                    case 2:
                        delta = 2;
                        break;
                }
            }
            else if (UpgradeCount == 2)
            {
                switch (UpgdareIndex)
                {
                    case 0:
                        delta = 1;
                        break;
                    case 1:
                        delta = 2;
                        break;
                }
            }
            PartView.sprite = Caches.ShipPartPreviews.Get(offset + delta);
            NodeBackground.color = backgroundColor;
            LockOverlay.enabled = Locked;
            EquipFrame.gameObject.SetActive(Equipped);

            var newPath = string.Format("Ship/Upgrade/{0}/{1}", upgradeMenuType, ShipPartId);
            // The path is reassigned and marked dirty only when it differs, so a repeat Refresh
            // for the same menu type and part leaves the badge untouched.
            if (BadgeNotificationWidget.Path != newPath)
            {
                BadgeNotificationWidget.Path = newPath;
                BadgeNotificationWidget.MarkDirty();
            }
        }

        /// <summary>
        /// A root node with no parents is never locked. Any other node unlocks as soon as any one
        /// of its parents has been bought.
        /// </summary>
        private bool CheckLocked(GraphNode graphNode)
        {
            if (graphNode.Parents.Count == 0)
            {
                return false;
            }

            return !graphNode.Parents.Any(a => CheckPurchased(a));
        }

        private bool CheckEquipped()
        {
            return SingletonBehaviour<ShipUpgradePanel>.Instance.GetEquippedPartId() == ShipPartId;
        }

        private bool CheckPurchased(GraphNode graphNode)
        {
            return Backend.SelectedShip.Parts.Contains(graphNode.Id);
        }

        private bool CheckPurchased(string shipPartId)
        {
            return Backend.SelectedShip.Parts.Contains(shipPartId);
        }

        public void SetSelected(bool selected)
        {
            SelectionFrame.gameObject.SetActive(selected);
        }

        private Color GetTextColor(ShipPartDef partDef)
        {
            // A PriceHard above zero selects the premium text colour.
            if (partDef.PriceHard > 0)
            {
                return Tools.SingletonScriptableObject<ColorConfig>.Instance.PremiumColor;
            }
            return Tools.SingletonScriptableObject<ColorConfig>.Instance.NormalColor;
        }

        private Color GetBackgroundColor(ShipPartDef partDef, bool purchased)
        {
            // Purchased takes priority: a bought premium part gets the bought background, not the
            // premium one.
            if (purchased)
            {
                return Tools.SingletonScriptableObject<ColorConfig>.Instance.SNBackgroundBoughtColor;
            }

            if (partDef.PriceHard > 0)
            {
                return Tools.SingletonScriptableObject<ColorConfig>.Instance.SNBackgroundPremiumColor;
            }

            return Tools.SingletonScriptableObject<ColorConfig>.Instance.SNBackgroundNormalColor;
        }
    }
}
