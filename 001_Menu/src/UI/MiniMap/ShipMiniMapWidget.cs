/*
 * Draws a ship on the minimap: an icon by ship type, coloured as dead, local, allied or hostile,
 * and rotated to the ship's heading relative to the map. For the ship the camera follows, it also
 * shows a view sector from the main camera's field of view and a circle for weapon range at map
 * scale. Dead ships bypass the base update, go straight to HandleData, and fade toward a second
 * colour over FadeTime seconds. HandleData also keeps each marker in its sibling-index band, so
 * dead ships draw below and the followed ship above.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UI.MiniMap
{
    public class ShipMiniMapWidget : MiniMapMarkerWidget<ShipMiniMapData>
    {
        public Image SectorView;
        public Image DistanceRadius;
        [Range(1, 5)]
        public float FadeTime = 3;

        private Color _AliedColor;
        private Color _HostileColor;
        private Color _LocalPlayerColor;
        private Color _DeadColor;
        private Color _FadeToDeadColor;

        public const float AngleViewMax = 90;

        private Image _Sprite;
        private float _Time;
        private Vector2 _DistanceRadiusSizeSprite;
        private Vector2 _SectorViewSizeSprite;

        protected override void Awake()
        {
            base.Awake();
            _AliedColor = Tools.SingletonScriptableObject<ColorConfig>.Instance.AlliedColor;
            _HostileColor = Tools.SingletonScriptableObject<ColorConfig>.Instance.HostileColor;
            _LocalPlayerColor = Tools.SingletonScriptableObject<ColorConfig>.Instance.LocalPlayerColor;
            _DeadColor = Tools.SingletonScriptableObject<ColorConfig>.Instance.DeadColor;
            _FadeToDeadColor = Tools.SingletonScriptableObject<ColorConfig>.Instance.FadeToDeadColor;
            _Sprite = GetComponent<Image>();
            _DistanceRadiusSizeSprite = DistanceRadius.rectTransform.sizeDelta;
            _SectorViewSizeSprite = SectorView.rectTransform.sizeDelta;
        }

        public override void UpdateMarker(MiniMapMarkerData data)
        {
            // A direct cast, so any other data type throws here rather than reaching the base
            // class's logged error.
            ShipMiniMapData miniMapData = (ShipMiniMapData)data;

            if (miniMapData.IsDead)
            {
                HandleData(miniMapData);
                return;
            }
                
            base.UpdateMarker(data);

            Vector3 eulerAngles = miniMapData.Rotation.eulerAngles;
            // Turns the 3D heading into the marker's rotation: the y angle that
            // Utils.DifferenceWithMaxEulerAngel returns for the map bounds' rotation is added to
            // the ship's yaw, and the sum is negated for z.
            RectTransform.localRotation = Quaternion.Euler(new Vector3(
                eulerAngles.x,
                eulerAngles.z,
                -(Utils.DifferenceWithMaxEulerAngel(SingletonBehaviour<MapBounds>.Instance.transform.rotation).y + eulerAngles.y)));
        }

        protected override void HandleData(ShipMiniMapData data)
        {
            _Sprite.sprite = Caches.ShipIcons.Get(data.ShipType);
            _Sprite.color = GetColor(data);

            int siblingIndex = RectTransform.GetSiblingIndex();
            bool cameraFollowingAndNotDead = data.IsCameraFollowing && !data.IsDead;

            SectorView.gameObject.SetActive(cameraFollowingAndNotDead);
            DistanceRadius.gameObject.SetActive(cameraFollowingAndNotDead);

            if (data.IsDead)
            {
                // Once _Time passes FadeTime it stops growing; the colour set above stays at the
                // fade target because Color.Lerp clamps t to 1.
                if (_Time / FadeTime > 1)
                {
                    return;
                }

                // Moves the marker into the dead band only when it sits outside it, leaving the
                // order among dead markers alone.
                if (siblingIndex <= MiniMapManager.DeadIndexMin || siblingIndex >= MiniMapManager.DeadIndexMax)
                {
                    RectTransform.SetSiblingIndex(MiniMapManager.DeadIndexMin);
                }

                // _Time only grows while the ship is dead; with FadeTime 3 at 60 fps the fade
                // takes about 180 frames.
                _Time += Time.deltaTime;
            }
            else if (data.IsCameraFollowing)
            {
                if (siblingIndex <= MiniMapManager.LocalPlayerIndexMin || siblingIndex >= MiniMapManager.LocalPlayerIndexMax)
                {
                    RectTransform.SetSiblingIndex(MiniMapManager.LocalPlayerIndexMin);
                }

                // With a 60° field of view and a camera yaw of 30°, z = 90 − 30 − (90 − 60) / 2 =
                // 45.
                SectorView.transform.rotation = Quaternion.Euler(new Vector3(0, 0, AngleViewMax - Camera.main.transform.rotation.eulerAngles.y - Mathf.Clamp(AngleViewMax - Camera.main.fieldOfView, 0, AngleViewMax) / 2));
                // Fill is the field of view as a share of 90°: 60° gives about 0.667, and fields
                // of 90° or wider are capped at 1.
                SectorView.fillAmount = Mathf.Clamp(Camera.main.fieldOfView, 0, AngleViewMax) / AngleViewMax;
                // Size scales inversely with the field of view: 45° keeps the authored size and
                // 90° halves it.
                SectorView.rectTransform.sizeDelta = _SectorViewSizeSprite * (AngleViewMax / 2 / Camera.main.fieldOfView);
                
                // Uses the same map scaling as the control-point circle, so the range circle ends
                // up 2 × WeaponDistance × map width / (2 × Offsets) pixels wide.
                float scale = _DistanceRadiusSizeSprite.x / (2 * data.WeaponDistance * (SingletonBehaviour<MiniMapManager>.Instance.SizeMap.x / (2 * SingletonBehaviour<MapBounds>.Instance.Offsets)));
                DistanceRadius.rectTransform.sizeDelta = _DistanceRadiusSizeSprite / scale;
            }
            else if (siblingIndex <= MiniMapManager.AlliedIndexMin || siblingIndex >= MiniMapManager.AlliedIndexMax)
            {
                RectTransform.SetSiblingIndex(MiniMapManager.AlliedIndexMin);
            }
        }

        private Color GetColor(ShipMiniMapData data)
        {
            // Blends from the dead colour toward the fade colour; 1.5 s into a FadeTime of 3 gives
            // the midpoint.
            if (data.IsDead)
            {
                return Color.Lerp(_DeadColor, _FadeToDeadColor, _Time / FadeTime);
            }

            if (data.IsLocalPlayer)
            {
                return _LocalPlayerColor;
            }

            return data.Allied
                ? _AliedColor
                : _HostileColor;
        }
    }
}
