/*
 * Draws a ship's health along with a trailing ghost bar. After damage, the ghost holds at the old
 * health for GhostDelay, then drains toward current health at GhostSpeed per second. The text
 * shows current health over max health.
 */
using U = UnityEngine;

public class HealthBarWidget : U.MonoBehaviour
{
    public const float GhostSpeed = 0.25f;
    public const float GhostDelay = 0.75f;

    public ProgressBar GhostBar;
    public ProgressBar HealthBar;
    public U.UI.Text HealthInfo;

    private ShipController _ShipController;

    private float _LastHealth;
    private float _GhostHealth;
    private float _GhostTimeout;

    private bool _SelectShip;

    private void Update()
    {
        if (_ShipController == null)
            return;

        _LastHealth = _ShipController.NormalizedHealth;

        // The first update after a ship switch snaps the ghost to current health, so it never
        // drains from a previous value.
        if (_SelectShip)
        {
            _GhostHealth = _LastHealth;
            _SelectShip = false;
        }
        else if (_GhostTimeout <= 0f)
        {
            if (_GhostHealth > _LastHealth)
                _GhostHealth = U.Mathf.Max(_GhostHealth - U.Time.deltaTime * GhostSpeed, _LastHealth);
        }
        else _GhostTimeout -= U.Time.deltaTime;

        GhostBar.Value = 1f - _GhostHealth;
        HealthBar.Value = 1f - _LastHealth;
        // Health that is not positive is shown as "0", since the # placeholders alone print no
        // digits for zero.
        string hp = _ShipController.Health > 0 ? _ShipController.Health.ToString("### ###") : "0";
        HealthInfo.text = hp + " / " + _ShipController.MaxHealth.ToString("### ###");
    }

    private void ResetGhostTimeout(float damage)
    {
        // The delay starts only when the ghost has caught up, so hits during a drain do not pause
        // it again.
        if (_GhostHealth == _LastHealth)
        {
            _GhostTimeout = GhostDelay;
        }
    }

    public void SetShipController(ShipController ship)
    {
        if (ship == null)
            return;
        if (ship == _ShipController)
            return;
        if (_ShipController != null)
        {
            _ShipController.OnDamageRecieved -= ResetGhostTimeout;
        }
        _ShipController = ship;
        _ShipController.OnDamageRecieved += ResetGhostTimeout;
        _GhostHealth = 1f;
        _GhostTimeout = 0f;
        _SelectShip = true;
    }
}
