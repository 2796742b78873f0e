/*
 * Places an upgrade button beside a ship in the menu. The button moves diagonally onto the height
 * of an upgrade rail, and its pivot and background mirroring depend on the side and on whether it
 * sits above or below the marker. A three-point line joins the marker to the button. The widget
 * fades by how far the menu camera's angle is from the upgrade panel's, a badge follows
 * BadgeAnchor, and a click opens the upgrade panel for the latest upgrade type received.
 */
using Menu.UI.Panels;

using Tools.UI;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

namespace UI.Markers
{
    public class UpgradeMarkerWidget : MarkerWidget<UpgradeMarkerData>
    {
        public Button UpgradeButton;
        public RectTransform UpgradeButtonBackground;
        public Text UpgradeButtonText;
        public UILineRenderer Line;
        public RectTransform BadgeAnchor;
        public BadgeNotificationWidget BadgeNotification;

        private MenuCameraPoint _UpgradePanelPoint;
        private CanvasGroup _CanvasGroup;

        private UpgradeMenuType _UpgradeType;
        private RectTransform _UpgradeButtonTransform;

        /// <summary>
        /// The same three-element array is filled and assigned to the line on every update instead
        /// of allocating a new one.
        /// </summary>
        private readonly Vector2[] _LinePositions = new Vector2[3];

        protected override void Awake()
        {
            base.Awake();

            _CanvasGroup = GetComponent<CanvasGroup>();
            // Camera point at which ProcessAnimation makes the widget fully visible.
            _UpgradePanelPoint = Tools.SingletonScriptableObject<MenuCameraConfig>.Instance.GetPanelPoint("ShipSelectUpgradePanel").CameraPoint;

            _UpgradeButtonTransform = UpgradeButton.GetComponent<RectTransform>();

            // The listener reads _UpgradeType at click time, so it uses whatever HandleData stored
            // most recently.
            UpgradeButton.onClick.AddListener(() =>
            {
                SingletonBehaviour<UpgradeSelectionManager>.Instance.SetSelectedUpgradeType(_UpgradeType);
                SingletonBehaviour<ShipUpgradePanel>.Instance.SetUpgradeType(_UpgradeType);
                SingletonBehaviour<UIManager>.Instance.SetCurrentPanel("ShipUpgradePanel", null, null);
            });
        }

        protected override void OnEnable()
        {
            base.OnEnable();

        }

        protected override void HandleData(UpgradeMarkerData data)
        {
            _UpgradeType = data.UpgradeType; 

            UpgradeButtonText.text = ShipUpgradePanel.GetUpgradeText(data.UpgradeType);

            // The position is set first because the pivot, scale and line below all read the
            // button's resulting localPosition.
            _UpgradeButtonTransform.position = GetButtonPosition(data);
            _UpgradeButtonTransform.pivot = GetButtonPivot(data, _UpgradeButtonTransform.localPosition);

            UpgradeButtonBackground.localScale = GetButtonScale(data, _UpgradeButtonTransform.localPosition);

            Line.Points = GetLinePositions(_UpgradeButtonTransform.localPosition, _UpgradeButtonTransform.pivot);
            Line.SetVerticesDirty();

            ProcessAnimation();

            // The badge path changes only with the upgrade type, so MarkDirty runs once per change
            // rather than every frame.
            var path = "Ship/Upgrade/" + _UpgradeType;
            if (BadgeNotification.Path != path)
            {
                BadgeNotification.Path = path;
                BadgeNotification.MarkDirty();
            }

            if (!BadgeNotification.gameObject.activeSelf)
            {
                BadgeNotification.gameObject.SetActive(true);
            }

            BadgeNotification.transform.position = BadgeAnchor.position;
        }

        
        private void ProcessAnimation()
        {
            // The angle difference wraps through DeltaAngle. Alpha is 1 at the panel's angle, 0.5
            // at 10 degrees off, and 0 from 20 degrees on, where raycasts are also switched off.
            var delta = Mathf.Abs(Mathf.DeltaAngle(SingletonBehaviour<MenuCameraArm>.Instance.CurrentPoint.RotationAngle, _UpgradePanelPoint.RotationAngle));
            var alpha = 1f - (Mathf.Clamp(delta, 0f, 20f) / 20f);

            _CanvasGroup.alpha = alpha;
            _CanvasGroup.blocksRaycasts = alpha > 0f;
        }

        private Vector3 GetButtonPosition(UpgradeMarkerData data)
        {
            var position = transform.position;
            var rail = data.UpgradeRail.transform.position.y;

            // The button moves by the vertical gap to the rail on both axes, a 45-degree step: a
            // gap of 2 shifts it by (-2, 2), or by (2, 2) when InvertDirection is set.
            var correction = rail - position.y;

            return position + (data.InvertDirection ?
                new Vector3(1, 1) : new Vector3(-1, 1)) * correction;
        }

        private Vector2 GetButtonPivot(UpgradeMarkerData data, Vector3 buttonLocalPos)
        {
            // Normal buttons pivot at the bottom right and inverted ones at the bottom left. A
            // button below the marker flips both pivot axes, so (1, 0) becomes (0, 1).
            var pivot = data.InvertDirection ? Vector2.zero : new Vector2(1, 0);

            if (buttonLocalPos.y < 0)
            {
                pivot = Vector2.one - pivot;
            }

            return pivot;
        }

        private Vector3 GetButtonScale(UpgradeMarkerData data, Vector3 buttonLocalPos)
        {
            // Background x starts mirrored. InvertDirection and being below each flip x, and being
            // below also flips y; for example, inverted and above gives (1, 1), and normal and
            // below gives (1, -1).
            var scale = new Vector3(-1f, 1f, 1f);

            if (data.InvertDirection)
            {
                scale.x *= -1;
            }

            if (buttonLocalPos.y < 0)
            {
                scale.x *= -1;
                scale.y *= -1;
            }

            return scale;
        }

        private Vector2[] GetLinePositions(Vector3 buttonLocalPos, Vector2 buttonPivot)
        {
            // The line starts at the marker's origin and bends 3 units vertically toward it from
            // the button. It then runs the button's width away from the pivot side: a button at
            // (-10, 20) with width 100 and pivot x 1 gives (0, 0), (-10, 17), (-110, 17).
            var middlePosition = buttonLocalPos - Vector3.up * Mathf.Sign(buttonLocalPos.y) * 3f;

            _LinePositions[0] = Vector3.zero;
            _LinePositions[1] = middlePosition;
            _LinePositions[2] = middlePosition + (buttonPivot.x > 0.5 ? Vector3.left : Vector3.right) * _UpgradeButtonTransform.sizeDelta.x;

            return _LinePositions;
        }


    }
}
