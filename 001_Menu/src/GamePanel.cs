/*
 * Switches the battle HUD between a player layout and an observer layout. When the local ship
 * dies, a timed sequence fades out the controls while desaturating the camera image, idles,
 * switches to the observer layout and then fades back. Coroutines wait for the local ship, or for
 * the camera to follow another ship, before handing the health bar its ship or swapping it for the
 * allied info panel.
 */
using System.Collections;
using U = UnityEngine;

public class GamePanel : SingletonBehaviour<GamePanel>
{
    #region Animation constants

    public const float DeathAnimationTime = 1f;
    public const float DeathIdleTime = 3f;

    #endregion Animation constants

    public U.GameObject NavigationWidget;
    public U.GameObject WeaponWidget;
    public TurnGauge TurnGaugeWidget;
    public HealthBarWidget PlayerHealthBarWidget;
    public AlliedInfoWidget AlliedInfoWidget;
    public U.GameObject SelectShipsWidget;
    public U.GameObject ClaimRewardButton;
    public U.CanvasGroup ConnectionLostWidget;        
    public U.CanvasGroup ControlSubpanel;
    public AllAchievementWidget AchievementsWidget;

    public enum GamePanelState
    {
        Player,
        Observer,
    }

    private void Start()
    {
        SetState(GamePanelState.Player);
    }

    protected override void OnEnable()
    {
        // Both OnEnable and the Player state start the player-widget task. A repeated run hands
        // the health bar the same ship, which SetShipController ignores.
        base.OnEnable();
        ShipController.OnDeath += OnShipDeath;
        StartCoroutine(InitializePlayerWidgetsTask());
    }

    private void OnDisable()
    {
        ShipController.OnDeath -= OnShipDeath;
    }

    private void SetState(GamePanelState state)
    {
        bool activePlayer = state == GamePanelState.Player;
        bool activeObserver = state == GamePanelState.Observer;
        NavigationWidget.gameObject.SetActive(activePlayer);
        WeaponWidget.gameObject.SetActive(activePlayer);
        TurnGaugeWidget.gameObject.SetActive(activePlayer);
        AchievementsWidget.gameObject.SetActive(activePlayer);

        SelectShipsWidget.gameObject.SetActive(activeObserver);

        ClaimRewardButton.gameObject.SetActive(activeObserver);

        // Always hidden here; it comes back only through InitializeObserverWidgetsTask, once the
        // camera follows another ship.
        AlliedInfoWidget.gameObject.SetActive(false);

        if (activeObserver)
        {
            StartCoroutine(InitializeObserverWidgetsTask());
        }
        if (activePlayer)
        {
            StartCoroutine(InitializePlayerWidgetsTask());
        }
    }

    private void OnShipDeath(ShipController ship)
    {
        if (ship != ShipController.LocalPlayerShip)
            return;
        StartCoroutine(DeathTask());
    }

    /// <summary>
    /// With these constants the sequence takes about 1 s of fade-out, 3 s idle and 1 s of
    /// fade-back, about 5 s in all.
    /// </summary>
    private IEnumerator DeathTask()
    {
        float animationTimeLeft = DeathAnimationTime;

        while (animationTimeLeft > 0f)
        {
            animationTimeLeft -= U.Time.deltaTime;
            // t climbs from 0 to 1, so the controls fade out while desaturation rises.
            float t = 1f - animationTimeLeft / DeathAnimationTime;
            SetDeathAnimationValue(t);
            yield return null;
        }

        yield return new U.WaitForSeconds(DeathIdleTime);

        SetState(GamePanelState.Observer);
        animationTimeLeft = DeathAnimationTime;

        while (animationTimeLeft > 0f)
        {
            animationTimeLeft -= U.Time.deltaTime;
            // t now falls from 1 to 0, bringing back the controls' alpha and full color in the
            // observer layout.
            float t = animationTimeLeft / DeathAnimationTime;
            SetDeathAnimationValue(t);
            yield return null;
        }
    }

    private void SetDeathAnimationValue(float value)
    {
        // On the last frame animationTimeLeft can drop below zero, which pushes t past 1 or under
        // 0, so the value is clamped.
        value = U.Mathf.Clamp01(value);
        ControlSubpanel.alpha = 1f - value;
        SingletonBehaviour<CameraArm>.Instance.PostProcessController.ColorCorrection.Desaturation = value;
    }

    private IEnumerator InitializePlayerWidgetsTask()
    {
        AlliedInfoWidget.gameObject.SetActive(false);
        yield return new U.WaitUntil(() => ShipController.LocalPlayerShip != null);
        PlayerHealthBarWidget.gameObject.SetActive(true);
        PlayerHealthBarWidget.SetShipController(ShipController.LocalPlayerShip);
    }

    private IEnumerator InitializeObserverWidgetsTask()
    {
        // Polled every frame; while the camera stays on the local ship, the player health bar
        // remains and the allied info stays hidden.
        yield return new U.WaitUntil(() => SingletonBehaviour<CameraArm>.Instance.FollowShip != ShipController.LocalPlayerShip);

        PlayerHealthBarWidget.gameObject.SetActive(false);
        AlliedInfoWidget.gameObject.SetActive(true);
    }
}
