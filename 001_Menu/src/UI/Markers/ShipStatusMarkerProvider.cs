/*
 * Feeds status markers for ships other than the local player's. It caches the parent
 * ShipController, its type and a lowercased name from the definitions container. It also tracks a
 * ghost health value that lags behind real health after damage. Each refresh packs identity,
 * proximity, health, ghost and relation flags into the data.
 */
using DraviBex.SharedLogic.Modules;

using UI.Markers;

using UnityDI;

using UnityEngine;

namespace UI.Markers
{
    public class ShipStatusMarkerProvider : MarkerProvider<ShipStatusMarkerWidget, ShipStatusMarkerData>
    {
        /// <summary>
        /// When set, every visible ship marker is flagged Detailed, not only the focused one.
        /// </summary>
        public static bool ShowAll;

        /// <summary>
        /// Ghost drain rate in normalized health per second, and the seconds the drain waits after
        /// damage.
        /// </summary>
        public const float GhostSpeed = 0.25f;
        public const float GhostDelay = 0.75f;

        /// <summary>
        /// Camera distances are clamped into this range before becoming a proximity value.
        /// </summary>
        public const float MinDistance = 20f;
        public const float MaxDistance = 150f;

        private ShipController _ShipController;

        private float _LastHealth;
        private float _GhostHealth;
        private float _GhostTimeout;

        private int _ShipId;
        private ShipType _ShipType;
        private string _ShipName;

        private void Start()
        {
            if(SingletonBehaviour<GameManager>.Instance == null)
            {
                Destroy(this);
            }

            _ShipController = GetComponentInParent<ShipController>();
            // Damage events go through ResetGhostTimeout, which arms the delay only when the ghost
            // has already caught up with health.
            _ShipController.OnDamageRecieved += _=>ResetGhostTimeout();

            _GhostHealth = 1f;
            _ShipId = _ShipController.InstanceId;
            
            _ShipType = _ShipController.ShipType;

            if (_ShipController != null)
            {
                // Without a model id the name stays null and the definitions lookup is skipped.
                if (string.IsNullOrEmpty(_ShipController.ModelId))
                {
                    return;
                }

                var def = ContainerHolder.Container.Resolve<DefinitionsContainer>(null).Defs.ShipDefDict[_ShipController.ModelId];
                if (def!=null)
                {
                    _ShipName = def.Name.ToLower();
                }
            }
        }

        private void Update()
        {
            // Health is sampled once per frame and reused by RefreshData.
            _LastHealth = _ShipController.NormalizedHealth;

            // While the timeout runs, the ghost holds still. Afterwards it drops at GhostSpeed but
            // never below current health, so falling from 1.0 to a health of 0.6 takes 1.6
            // seconds.
            if (_GhostTimeout <= 0)
            {
                if (_GhostHealth > _LastHealth)
                {
                    _GhostHealth = Mathf.Max(_GhostHealth - Time.deltaTime * GhostSpeed, _LastHealth);
                }
            }
            else
            {
                _GhostTimeout -= Time.deltaTime;
            }
        }

        public override bool GetVisibility()
        {
            // Hidden for the local player's own ship, for ships not alive and visible, and for
            // positions the camera reports as out of view.
            return _ShipController && !_ShipController.IsLocalPlayerShip && _ShipController.AliveAndVisible && SingletonBehaviour<CameraArm>.Instance.InView(transform.position);
        }
        
        protected override void RefreshData(ShipStatusMarkerData data)
        {
            data.Id = _ShipId;
            data.NickName = _ShipController.NickName;
            data.ShipName = _ShipName;
            data.ShipType = _ShipType;

            data.WorldPosition = transform.position;

            var distance = Vector3.Distance(SingletonBehaviour<CameraArm>.Instance.transform.position, data.WorldPosition);
            // Proximity is 1 minus the clamped distance over 150. A distance of 20 or closer gives
            // about 0.87, 75 gives 0.5, and 150 or more gives 0.
            data.NormalizedPlayerProximity = 1f - Mathf.Clamp(distance, MinDistance, MaxDistance) / MaxDistance;
            data.NormalizedHealth = _LastHealth;
            data.NormalizedGhost = _GhostHealth;

            if (PlayerController.LocalPlayer)
            {
                // Details show for the focused ship, when ShowAll is set, or while Left Control is
                // held.
                data.Detailed = PlayerController.LocalPlayer.FocusController.FocusedShip == _ShipController || ShowAll || Input.GetKey(KeyCode.LeftControl);
                data.Allied = ShipController.LocalPlayerShip.TeamIndex == _ShipController.TeamIndex;
                data.Folowed = _ShipController == SingletonBehaviour<CameraArm>.Instance.FollowShip;

            }
        }

        void ResetGhostTimeout()
        {
            // If the ghost is still above health from earlier damage, the timeout is left alone,
            // so the drain continues without a new pause.
            if (_GhostHealth == _LastHealth)
            {
                _GhostTimeout = GhostDelay;
            }
        }
    }
}
