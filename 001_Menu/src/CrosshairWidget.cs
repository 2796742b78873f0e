/*
 * Eases the crosshair toward a color that reflects the local weapon's state. It also flashes hit
 * arrows when the local ship hits its focused target. A static hit event resets a timer, and each
 * frame the ratio of that timer to FadeHitPosTime drives arrow scale and visibility.
 */
using System.Collections.Generic;
using U = UnityEngine;

public class CrosshairWidget : U.MonoBehaviour
{
    public U.UI.Image Crosshair;
    public U.Color DefaultColor;
    public U.Color ReloadingColor;
    public List<U.UI.Image> Arrows = new List<U.UI.Image>();

    private float _FadeHitPosTime;

    [U.Header("Arrow Scale")]
    public U.Vector2 StartScale = U.Vector2.one;
    public U.Vector2 FinishScale = U.Vector2.one;
    [U.Range(0.01f, 5f)]
    public float FadeHitPosTime = 3f;

    private void Start()
    {
        Crosshair.color = DefaultColor;
        foreach (var arrow in Arrows)
        {
            arrow.gameObject.SetActive(false);
        }
        // Starting at the full duration makes the ratio 1, so the arrows show at unit scale for
        // one frame and then hide.
        _FadeHitPosTime = FadeHitPosTime;
        ShipController.OnTargetHit += NewHit;
    }

    private void Update()
    {
        if (PlayerController.LocalPlayer != null && PlayerController.LocalPlayer.ShipController != null && PlayerController.LocalPlayer.ShipController.Dead)
        {
            // Deactivating the object also stops this Update, so the crosshair stays hidden until
            // something enables it again.
            gameObject.SetActive(false);
            return;
        }
        Crosshair.color = U.Color.Lerp(Crosshair.color, GetTargetColor(), U.Time.deltaTime * 15f);
        DisplayHits();
    }

    private U.Color GetTargetColor()
    {
        if (PlayerController.LocalPlayer == null || PlayerController.LocalPlayer.ShipController == null)
        {
            return DefaultColor;
        }
        // Reloading takes priority; a loaded weapon shows DefaultColor only while it is locked at
        // a target.
        if (PlayerController.LocalPlayer.ShipController.GetCurrentWeaponController().ViewReloadProgress < 1f)
        {
            return ReloadingColor;
        }
        return PlayerController.LocalPlayer.ShipController.GetCurrentWeaponController().LockedAtTarget ? DefaultColor : ReloadingColor;
    }

    private void DisplayHits()
    {
        if (!Arrows.IsNullOrEmpty())
        {
            if (_FadeHitPosTime / FadeHitPosTime <= 1f)
            {
                foreach (var arrow in Arrows)
                {
                    arrow.gameObject.SetActive(true);
                    // Scale moves from StartScale to FinishScale over FadeHitPosTime; with 3 s,
                    // the scale is halfway 1.5 s after a hit.
                    arrow.rectTransform.localScale = _FadeHitPosTime / FadeHitPosTime < 1f ? U.Vector2.Lerp(StartScale, FinishScale, _FadeHitPosTime / FadeHitPosTime) : U.Vector2.one;
                }
                _FadeHitPosTime += U.Time.deltaTime;
            }
            else
            {
                foreach (var arrow in Arrows)
                {
                    arrow.gameObject.SetActive(false);
                }
            }
        }
    }

    private void NewHit(ShipController instigator, ShipController targer)
    {
        // A hit restarts the effect only after at least half of FadeHitPosTime has passed. With 3
        // s, hits less than 1.5 s apart do not restart it.
        if (instigator == PlayerController.LocalPlayer.ShipController && targer == PlayerController.LocalPlayer.FocusController.FocusedShip && _FadeHitPosTime / FadeHitPosTime >= 0.5f)
        {
            _FadeHitPosTime = 0f;
        }
    }

    protected void OnDestroy()
    {
        // The event is static, so it keeps a reference to this handler until it is removed here.
        ShipController.OnTargetHit -= NewHit;
    }
}
