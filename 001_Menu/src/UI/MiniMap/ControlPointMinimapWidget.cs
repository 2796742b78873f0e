/*
 * Draws a control point on the minimap: a letter sprite chosen by the point's name, a circle sized
 * to the point's world radius at map scale, and colours set by the owner team relative to the
 * local player's team. Awake caches the palette colours and the circle's authored size, and moves
 * the widget into the control-point sibling band.
 */
using Tools;
using UnityEngine;
using UnityEngine.UI;

namespace UI.MiniMap
{
    public sealed class ControlPointMiniMapWidget : MiniMapMarkerWidget<ControlPointMiniMapData>
    {
        public Image Sprite;
        public Image Name;

        private Color _AlliedColor;
        private Color _HostileColor;
        private Color _MiniMapControlPoint;
        private Color _NormalColor;

        Vector2 _SizeSprite;

        protected override void Awake()
        {
            base.Awake();
            _AlliedColor = SingletonScriptableObject<ColorConfig>.Instance.AlliedColor;
            _HostileColor = SingletonScriptableObject<ColorConfig>.Instance.HostileColor;
            _MiniMapControlPoint = SingletonScriptableObject<ColorConfig>.Instance.MiniMapControlPoint;
            _NormalColor = SingletonScriptableObject<ColorConfig>.Instance.NormalColor;

            transform.localRotation = Quaternion.identity;
            RectTransform.SetSiblingIndex(MiniMapManager.ControlPointIndexMin);

            _SizeSprite = Sprite.rectTransform.sizeDelta;
        }

        protected override void HandleData(ControlPointMiniMapData data)
        {
            Name.sprite = Caches.ControlPointMiniMapLetters.Get(data.ControlPoint.Name);

            // scale is the authored width divided by the diameter times map pixels per world unit,
            // where pixels per unit is map width / (2 × MapBounds.Offsets); dividing the authored
            // size by scale makes the circle that many pixels wide. E.g. map width 400 and Offsets
            // 100 give 2 px per unit, so radius 10 yields a 40 px circle whatever the authored
            // width.
            float scale = _SizeSprite.x / (2 * data.ControlPoint.Radius * (SingletonBehaviour<MiniMapManager>.Instance.SizeMap.x / (2 * SingletonBehaviour<MapBounds>.Instance.Offsets)));
            Sprite.rectTransform.sizeDelta = _SizeSprite / scale;

            // Unowned points use the neutral minimap colour and the normal name colour; owned
            // points are coloured allied or hostile for both images.
            if (data.ControlPoint.OwnerTeam == Constants.NeitherTeam)
            {
                Sprite.color = _MiniMapControlPoint;
                Name.color = _NormalColor;
            }
            else
            {
                bool allied = ShipController.LocalPlayerShip.TeamIndex == data.ControlPoint.OwnerTeam;
                Sprite.color = allied ? _AlliedColor : _HostileColor;
                Name.color = allied ? _AlliedColor : _HostileColor;
            }
        }
    }
}
