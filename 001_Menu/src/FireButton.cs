/*
 * Fire button that shows the current weapon's reload progress and preview. A click calls
 * Fire(true), while a click within 0.35 seconds of the previous one calls Fire(false).
 */
using System.Collections;
using Tools.UI;
using UnityEngine;
using UnityEngine.UI;

public class FireButton : ColorizedButton
{
    private const float DoubleClickInterval = 0.35f;

    private float _LastClickTime;

    private WeaponPreview _WeaponPreview;

    protected override void Update()
    {
        // This is checked before base.Update because the preview is found only during Initialize.
        if (!Initialized)
        {
            return;
        }

        base.Update();
        _WeaponPreview.SetSelectedWeapon(LocalPlayerShip.WeaponType);
    }

    protected override IEnumerator Initialize()
    {
        yield return base.Initialize();

        _WeaponPreview = GetComponentInChildren<WeaponPreview>();

        Button button = GetComponent<Button>();
        button.onClick.AddListener(OnClick);

        Initialized = true;
    }

    private void OnClick()
    {
        float time = Time.timeSinceLevelLoad;

        // For example, clicks at 1.0 s and 1.3 s are 0.3 s apart, so the second one fires with
        // false.
        if (time - _LastClickTime <= DoubleClickInterval)
        {
            _LastClickTime = time;
            LocalPlayerShip.Fire(false);
        }
        else
        {
            LocalPlayerShip.Fire(true);
        }

        _LastClickTime = Time.timeSinceLevelLoad;
    }

    protected override float GetProgress()
    {
        return LocalPlayerShip.GetCurrentWeaponController().ViewReloadProgress;
    }

    protected override Color GetColor()
    {
        // Full reload shows the inactive colour, and any other progress shows the recharge colour.
        return Progress == 1 ? InactiveColor : RechargeColor;
    }
}
