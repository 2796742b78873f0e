/*
 * Renders one ship's status marker. An arrow is scaled by proximity and filled by health in the
 * team color. A details group fades in when the data asks for detail and carries health and ghost
 * bars, names and a class icon. The whole marker turns transparent while the camera follows that
 * ship.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UI.Markers
{
    public class ShipStatusMarkerWidget : MarkerWidget<ShipStatusMarkerData>
    {
        public CanvasGroup MainCanvasGroup;
        public RectTransform Arrow;
        public Image ArrowFill;
        public Image ArrowBorder;
        public Image ClassIconCollapsed;

        [Range(0.1f, 3f)]
        public float MinScale;

        [Range(0.1f, 3f)]
        public float MaxScale;

        [Header("Details")]
        public CanvasGroup Details;
        
        public Image ClassIconDetailed;
        public Text ShipName;
        public Text NickName;
        
        [Header("Health Bar")]
        public Image GhostFill;
        public Image HealthFill;

        [Header("Status Colors")]
        public Color AlliedTeamColor;

        public Color HostileTeamColor;
        public Color StatusForegroundColor;
        public Color StatusBackgroundColor;

        /// <summary>
        /// Id of the ship whose icon is loaded; the value -1 forces the icon lookup on the first
        /// data.
        /// </summary>
        int _ShipId = -1;

        protected override void Awake()
        {
            base.Awake();

            // Details start fully transparent and the icons start empty until the first data fills
            // them.
            Details.alpha = 0f;
            ClassIconCollapsed.sprite = null;
            ClassIconDetailed.sprite = null;
        }

        protected override void HandleData(ShipStatusMarkerData data)
        {
            Color status_foreground_color  = GetStatusForegroundColor(data);
            Color status_background_color  = StatusBackgroundColor;
            Color team_color               = GetTeamColor(data);

            // Scale interpolates between MinScale and MaxScale by proximity, so a proximity of 0.5
            // gives their midpoint.
            Arrow.localScale = Vector3.one * Mathf.Lerp(MinScale, MaxScale, data.NormalizedPlayerProximity);

              // Fill uses health to the power 0.45, which keeps the arrow visibly filled at low
              // health: 0.5 health gives about 0.73, and 0.1 gives about 0.35.
              ArrowFill.fillAmount = GetArrowFillAmount(data.NormalizedHealth);
              ArrowFill.color      = team_color;

              ArrowBorder.color    = status_foreground_color;

            // Alpha moves 10 * deltaTime of the way toward 1 or 0 each frame, so the details fade
            // rather than switch.
            Details.alpha = Mathf.Lerp(Details.alpha, data.Detailed ? 1 : 0, Time.deltaTime * 10f);

            // Below 0.01 alpha the details object is deactivated and the collapsed icon is shown
            // instead, so exactly one of the two icons is active.
            bool details_enabled = Details.alpha > 0.01f;
            Details.gameObject.SetActive(details_enabled);
            ClassIconCollapsed.gameObject.SetActive(!details_enabled);

            // The sprite is looked up in Caches.ShipIcons only when the ship id changes, so data
            // for a different ship switches the icon.
            if (_ShipId != data.Id)
            {
                _ShipId = data.Id;
                
                var sprite = Caches.ShipIcons.Get(data.ShipType);
                ClassIconDetailed.sprite = sprite;
                ClassIconCollapsed.sprite = sprite;
            }

            // Bars, names and the detailed icon color are written only while the details are
            // active.
            if (details_enabled)
            {
                HealthFill.fillAmount = data.NormalizedHealth;
                HealthFill.color = status_foreground_color;

                GhostFill.fillAmount = data.NormalizedGhost;
                GhostFill.color = status_background_color;

                ShipName.text = data.ShipName;
                NickName.text = data.NickName;

                ClassIconDetailed.color = team_color;
            }
            else
            {
                ClassIconCollapsed.color = status_foreground_color;
            }

            // The followed ship's marker is made fully transparent but is still updated.
            MainCanvasGroup.alpha = data.Folowed ? 0 : 1;
        }

        Color GetStatusForegroundColor(ShipStatusMarkerData data)
        {
            return data.Allied?AlliedTeamColor:HostileTeamColor;
        }

        Color GetStatusBackgroundColor(ShipStatusMarkerData data)
        {
            return data.Allied ? StatusForegroundColor : StatusBackgroundColor;
        }

        Color GetTeamColor(ShipStatusMarkerData data)
        {
            return data.Allied?AlliedTeamColor:HostileTeamColor;
        }

        static float GetArrowFillAmount(float normalizedHealth) { return Mathf.Pow(normalizedHealth, 0.45f); }
    }
}
