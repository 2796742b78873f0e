/*
 * Draws the single focus marker. Its screen position eases toward the projected target, and its
 * size eases toward the provider's width with a 45-pixel floor. Two texts show the distance to the
 * focused ship and the current weapon's reload progress, colored by whether the weapon is fully
 * loaded.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UI.Markers
{
    public class FocusMarkerWidget : MarkerWidget<FocusMarkerData>
    {
        public Text DistanceText;
        public Text ReloadingText;
        bool _HasPosition;
        Vector3 _CurrentPosition;

        [Header("Color Reloading Weapon")] public Color ReloadingWeaponColor = Color.red;
        public Color LoadedWeaponColor = Color.white;

        public override bool ForceSingle { get { return true; } }

        /// <summary>
        /// Starting size that HandleData eases away from during the first frames.
        /// </summary>
        Vector2 _CurrentDelta = Vector2.one * 50f;

        protected override Vector2 TransformPosition(Vector3 position)
        {
            // The first call snaps to the target so the marker does not slide in from a zero
            // position. Later calls close 15 * deltaTime of the remaining gap, which at 60 fps is
            // a quarter of the gap per frame.
            if (_HasPosition == false)
            {
                _HasPosition     = true;
                _CurrentPosition = position;
            }
            else
            {
                _CurrentPosition = Vector3.Lerp(_CurrentPosition, position, Time.deltaTime * 15f);
            }

           return base.TransformPosition(_CurrentPosition);
        }

        protected override void HandleData(FocusMarkerData data)
        {
            int base_size = 45;
            
            // Height is fixed at 45 and width never goes below it, so a provider width of 30 still
            // yields a 45 by 45 box; the size then eases at the same rate as the position.
            float new_width = Mathf.Max(data.Width, base_size);
            var new_size = new Vector2(new_width, base_size);

            _CurrentDelta = Vector2.Lerp(_CurrentDelta, new_size, Time.deltaTime * 15f);

            RectTransform.sizeDelta = _CurrentDelta;

            DisplayDistance();
            DisplayReloading();
        }

        void DisplayDistance()
        {
            // Text is cleared when there is no local player or the focused ship is not reachable.
            if (PlayerController.LocalPlayer == null || !PlayerController.LocalPlayer.FocusController.FocusedShipReachable)
            {
                DistanceText.text = string.Empty;
            }
            else
            {
                DistanceText.text = GetDistance(PlayerController.LocalPlayer.FocusController.FocusedShipDistance);
            }
        }

        static string GetDistance(float distance)
        {
            // Distance is scaled by Constants.MetersInUnit, divided by 1000 and formatted to two
            // decimals; with a factor of 1, a distance of 2500 shows as "2.50  KM", with the
            // format's trailing space followed by " KM".
            return string.Format("{0:N2} ", Constants.MetersInUnit * distance/1000) + " KM";
        }

        void DisplayReloading()
        {
            if (PlayerController.LocalPlayer == null || ShipController.LocalPlayerShip == null)
            {
                ReloadingText.text = string.Empty;
            }
            else
            {
                var weapon_controller = ShipController.LocalPlayerShip.GetCurrentWeaponController();

                // Progress is shown as a whole percent, so 0.734 appears as 73 percent; any value
                // below 1 takes the reloading color.
                ReloadingText.text = string.Format("{0:P0}", weapon_controller .ViewReloadProgress);

                ReloadingText.color = weapon_controller .ViewReloadProgress < 1f ? ReloadingWeaponColor : LoadedWeaponColor;
            }
        }
    }
}
