/*
 * Renders one weapon node in an upgrade graph. Refresh looks up the weapon definition by
 * WeaponModelID and derives the locked, equipped, purchased and upgraded flags from three sources:
 * the selected ship's weapon list, the upgrade host's definition table and the upgrade panel. It
 * then colours the node, lights the level emblems and writes the grade name. Initialize is reached
 * from Start, OnEnable and Refresh, but it only takes effect once the backend is initialized; it
 * wires the button to the OnClick event and shows the badge widget. The badge path combines the
 * panel's upgrade menu type with the weapon id.
 */
using System;
using Menu.UI.Graphs;
using DraviBex.SharedLogic.Modules;
using Tools;
using Tools.UI;
using UnityDI;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Menu.UI.Panels
{
    public class WeaponUpgradeNodeWidget : MonoBehaviour
    {
        public string WeaponModelID;

        [Header("Content")]
        public Button Button;
        public Text GradeName;
        public Image NodeBackground;
        public Image PartView;
        public Image SelectionFrame;
        public Image LockOverlay;
        public Image EquipFrame;

        public RectTransform LevelImageContainer;
        public BadgeNotificationWidget BadgeNotificationWidget;

        public event Action<WeaponUpgradeNodeWidget> OnClick;

        public bool Purchased { get; private set; }
        public bool Equipped { get; private set; }
        public bool Upgraded { get; private set; }
        public bool Locked { get; private set; }

        /// <summary>
        /// Keeps the click listener from being added more than once, since Initialize is reached
        /// from Start, OnEnable and every Refresh.
        /// </summary>
        private bool _Initialized;
        private DefinitionsContainer _Definitions;

        private void Start()
        {
            Initialize();
        }

        private void OnEnable()
        {
            Initialize();
        }

        private void Initialize()
        {
            // While the backend is not initialized nothing happens, and a later Start, OnEnable or
            // Refresh call tries again.
            if (!_Initialized && Backend.Initialized)
            {
                _Initialized = true;

                _Definitions = ContainerHolder.Container.Resolve<DefinitionsContainer>();

                // The listener passes this widget as the argument, so one handler can serve many
                // nodes.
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

            ShipWeaponDef weaponDef = _Definitions.Defs.ShipWeaponDefDict[WeaponModelID];

            Locked = CheckLocked(WeaponModelID);
            Equipped = CheckEquipped();
            Purchased = CheckPurchased(WeaponModelID);
            Upgraded = CheckUpgraded(WeaponModelID);

            // weaponData is null when the ship does not own this weapon, and targetIndex then
            // stays 0.
            CommonProtocol.WeaponData weaponData = Backend.SelectedShip.Weapons.Find(x => x.WeaponModelID == WeaponModelID);

            int index = 1;
            int targetIndex = 0;

            if (weaponData != null)
            {
                targetIndex = weaponData.WeaponUpgradeIndex;
            }

            // Emblems are taken in hierarchy order; GetComponentsInChildren also returns an Image
            // on the container itself if it has one.
            Image[] emblemImages = LevelImageContainer.GetComponentsInChildren<Image>();

            foreach (Image emblemImage in emblemImages)
            {
                // index starts at 1, so with WeaponUpgradeIndex 2 the first two emblems turn white
                // and the rest black.
                emblemImage.color = index <= targetIndex ? Color.white : Color.black;
                index++;
            }

            Color textColor = GetTextColor(weaponDef);
            Color backgroundColor = GetBackgroundColor(weaponDef, Purchased);

            // The shown grade is one above the stored index: index 0 is written as GUN- followed
            // by Utils.ToRomanString(1).
            GradeName.text = "GUN-" + Utils.ToRomanString(targetIndex + 1);
            GradeName.color = textColor;
            NodeBackground.color = backgroundColor;

            LockOverlay.enabled = Locked;
            EquipFrame.gameObject.SetActive(Equipped);

            UpgradeMenuType upgradeMenuType = SingletonBehaviour<ShipUpgradePanel>.Instance.UpgradeType;

            string newPath = "Ship/Upgrade/" + upgradeMenuType + "/" + WeaponModelID;
            // The path is only reassigned and the badge marked dirty when the menu type or weapon
            // changed, so repeated refreshes leave the badge alone.
            if (BadgeNotificationWidget.Path != newPath)
            {
                BadgeNotificationWidget.Path = newPath;
                BadgeNotificationWidget.MarkDirty();
            }
        }

        private bool CheckLocked(string WeaponId)
        {
            // A weapon is locked when the upgrade host holds no definition under its id.
            return !SingletonBehaviour<WeaponsUpgradeHost>.Instance.ShipWeaponDefs.ContainsKey(WeaponId);
        }

        private bool CheckEquipped()
        {
            return SingletonBehaviour<ShipUpgradePanel>.Instance.GetEquippedPartId() == WeaponModelID;
        }

        private bool CheckPurchased(string WeaponId)
        {
            return Backend.SelectedShip.Weapons.Find(x => x.WeaponModelID == WeaponId) != null;
        }

        private bool CheckUpgraded(string weaponId)
        {
            CommonProtocol.WeaponData weaponData = Backend.SelectedShip.Weapons.Find(x => x.WeaponModelID == WeaponModelID);
            // The lookup uses the WeaponModelID field; the result is true when the ship lacks the
            // weapon or its upgrade index has reached ShipModule.WeaponUpgradeCount.
            return weaponData == null || weaponData.WeaponUpgradeIndex >= ShipModule.WeaponUpgradeCount;
        }

        public void SetSelected(bool selected)
        {
            SelectionFrame.gameObject.SetActive(selected);
        }

        private Color GetTextColor(ShipWeaponDef weaponDef)
        {
            // Any positive hard-currency price selects the premium text colour.
            if (weaponDef.PriceHard > 0)
            {
                return SingletonScriptableObject<ColorConfig>.Instance.PremiumColor;
            }

            return SingletonScriptableObject<ColorConfig>.Instance.NormalColor;
        }

        private Color GetBackgroundColor(ShipWeaponDef weaponDef, bool purchased)
        {
            // Purchase takes precedence over price, so a bought premium weapon gets the bought
            // background.
            if (purchased)
            {
                return SingletonScriptableObject<ColorConfig>.Instance.SNBackgroundBoughtColor;
            }

            if (weaponDef.PriceHard > 0)
            {
                return SingletonScriptableObject<ColorConfig>.Instance.SNBackgroundPremiumColor;
            }

            return SingletonScriptableObject<ColorConfig>.Instance.SNBackgroundNormalColor;
        }
    }
}
