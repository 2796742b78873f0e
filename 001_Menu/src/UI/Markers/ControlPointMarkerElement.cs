/*
 * Draws one control point marker. Start caches the allied, hostile and neutral colors and resets
 * the marker to neutral with an empty progress ring. SetMarkerData stores the point and picks its
 * letter sprite. Colorize compares the point's owner and takeover teams with the local player's
 * team to set colors, the fill direction and amount, and the fade and spin of the capture
 * indicator. Its easing scales with Time.deltaTime, so it assumes repeated calls.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UI.Markers
{
    public class ControlPointMarkerElement : MonoBehaviour
    {
        #region Fields

        public Image OwnerImage;
        public Image NameImage;
        public Image CaptureProgressImage;
        public Image CaptureIndicatorImage;
        public CanvasGroup CaptureIndicatorGroup;

        private Color _AliedColor;
        private Color _HostileColor;
        private Color _NeutralColor;
        private ControlPointMarkerData _Data;
        private ShipController _LocalPlayerShip;

        #endregion

        #region Methods

        private void Start()
        {
            _AliedColor = ColorConfig.Instance.AlliedColor;
            _HostileColor = ColorConfig.Instance.HostileColor;
            _NeutralColor = ColorConfig.Instance.LightestBlack;
            SetColors(_NeutralColor, _NeutralColor, _NeutralColor);
            CaptureProgressImage.fillAmount = 0;
        }

        public void SetMarkerData(ControlPointMarkerData data)
        {
            _Data = data;
            NameImage.sprite = Caches.ControlPointLetters.Get(data.ControlPoint.Name);
        }

        private void SetColors(Color ownerColor, Color captureColor, Color nameColor)
        {
            OwnerImage.color = ownerColor;
            NameImage.color = nameColor;
            CaptureProgressImage.color = captureColor;
            CaptureIndicatorImage.color = captureColor;
        }

        /// <summary>
        /// The local team is tested first, then NeitherTeam as neutral; every other team counts as
        /// hostile.
        /// </summary>
        private Color GetOwnerColor()
        {
            if (_Data.ControlPoint.OwnerTeam == _LocalPlayerShip.TeamIndex)
                return _AliedColor;

            if (_Data.ControlPoint.OwnerTeam == Constants.NeitherTeam)
                return _NeutralColor;

            return _HostileColor;
        }

        private Color GetCaptureColor()
        {
            if (_Data.ControlPoint.TakeoverTeam == _LocalPlayerShip.TeamIndex)
                return _AliedColor;

            if (_Data.ControlPoint.TakeoverTeam == Constants.NeitherTeam)
                return _NeutralColor;

            return _HostileColor;
        }

        public void Colorize()
        {
            // The local ship may not exist yet, so it is looked up again on each call until it is
            // found.
            if (_LocalPlayerShip == null)
            {
                _LocalPlayerShip = ShipController.LocalPlayerShip;
            }

            if (_Data == null || _LocalPlayerShip == null)
            {
                return;
            }

            Color ownerColor = GetOwnerColor();
            Color captureColor = GetCaptureColor();
            // The name eases toward the owner color at rate 5: at 60 fps each call closes about 8%
            // of the remaining gap.
            Color nameColor = Color.Lerp(NameImage.color, ownerColor, Time.deltaTime * 5);
            SetColors(ownerColor, captureColor, nameColor);
            // The ring fills in opposite directions for a capture by the local team and by another
            // team.
            CaptureProgressImage.fillClockwise = _Data.ControlPoint.TakeoverTeam == _LocalPlayerShip.TeamIndex;
            CaptureProgressImage.fillAmount = _Data.ControlPoint.TakeoverProgress;
            int visibleIndicator = _Data.ControlPoint.TakeoverProgress > 0 ? 1 : 0;
            // The indicator fades toward fully visible while any takeover progress exists, and
            // back toward zero once progress is zero.
            CaptureIndicatorGroup.alpha = Mathf.Lerp(CaptureIndicatorGroup.alpha, visibleIndicator,  Time.deltaTime * 5);

            // Skips rotation once the indicator is almost invisible.
            if (CaptureIndicatorGroup.alpha > 0.01f)
            {
                // The spin direction flips with the capturing team, and its speed scales with
                // alpha, up to 10 degrees per second.
                int teamSign = _Data.ControlPoint.TakeoverTeam == _LocalPlayerShip.TeamIndex ? -1 : 1;
                CaptureIndicatorGroup.transform.Rotate(Vector3.forward, Time.deltaTime * CaptureIndicatorGroup.alpha * teamSign * 10);
            }
        }

        #endregion
    }
}
