/*
 * Shows a turret's status along a horizontal strip. The marker's x comes from the turret's
 * viewport x scaled to the parent width, and its color reflects the destroyed, ready or reloading
 * state. When the turret becomes focused, the marker slides toward the strip's center and its
 * color blends toward FadeFocusColor over FadeTime seconds.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UI.Markers
{
    public class TurretStatusMarkerWidget : MarkerWidget<TurretStatusMarkerData>
    {
        [Header("Images")]
        public Image StatusImage;
        public Image SnapImage;

        [Header("Status Colors")]
        public Color ReloadColor;
        public Color ReadyColor;
        public Color DestroyedColor;
        
        [Header("Fade in Focus")]
        [Range(.01f, 1.0f)]
        public float FadeTime = .3f;
        public Color FadeFocusColor = Color.gray;

        private bool _IsFocused;
        private float _FadeTime;
        private Vector2 _FocusPosition;

        protected override void Awake()
        {
            base.Awake();

            _FocusPosition = new Vector2(0, 0);
        }

        protected override Vector2 TransformPosition(Vector3 position)
        {
            // A viewport x of 0.5 maps to the parent's center; with a parent 800 wide, an x of
            // 0.75 lands at 200. The y value is always 0.
            return new Vector2(
                (RectTransform.parent as RectTransform).rect.width * (Camera.main.WorldToViewportPoint(position).x - 0.5f),
                0
            );
        }

        protected override void HandleData(TurretStatusMarkerData data)
        {
            StatusImage.color = GetStatusColor(data);

            // The rotation angle is added as a horizontal pixel offset on top of the transformed
            // position.
            RectTransform.localPosition += new Vector3(data.RotationYAngel,0,0);

            if (data.Focused)
            {
                // Entering focus restarts the fade clock, and the clock keeps running for as long
                // as focus lasts.
                if (_IsFocused != data.Focused)
                {
                    _FadeTime = 0;
                }
                // Lerp clamps its factor, so after FadeTime seconds the marker sits at the center
                // and the color equals FadeFocusColor. With FadeTime 0.3, both are halfway at 0.15
                // seconds.
                RectTransform.localPosition = Vector2.Lerp(RectTransform.localPosition, Vector2.zero, _FadeTime / FadeTime);
                StatusImage.color = Color.Lerp(
                    GetStatusColor(data),
                    FadeFocusColor,
                    _FadeTime / FadeTime
                );

                _FadeTime += Time.deltaTime;
            }
            else
            {
                StatusImage.color = GetStatusColor(data);
            }

            _IsFocused = data.Focused;
        }

        /// <summary>
        /// Destroyed takes priority over reload state, and a progress of 1 or more counts as ready.
        /// </summary>
        Color GetStatusColor(TurretStatusMarkerData data)
        {
            if(data.Destroyed)
            {
                return DestroyedColor;
            }
            if (data.ReloadProgress >= 1)
            {
                return ReadyColor;
            }
            return ReloadColor;
        }

        float GetStatusFill(TurretStatusMarkerData data)
        {
            if (data.Destroyed)
            {
                return 1;
            }
            return data.ReloadProgress;
        }
    }
}
