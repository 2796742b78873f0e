/*
 * Button that switches the local ship to another weapon and shows that weapon's preview and reload
 * progress. It waits until all weapon slots are initialized, and it deactivates itself when fewer
 * than two weapons are available.
 */
using System.Collections;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class WeaponSwitchButton : ColorizedButton
{
    private WeaponType _TargetWeaponType;
    private WeaponPreview _WeaponPreview;


    protected override IEnumerator Initialize()
    {
        yield return base.Initialize();

        yield return new WaitUntil(() => LocalPlayerShip.WeaponSlots.All(a => a.WeaponInitialized));

        if (LocalPlayerShip.AvailableWeapons.Count < 2)
        {
            gameObject.SetActive(false);
        }
        else
        {
            _WeaponPreview = GetComponentInChildren<WeaponPreview>();

            RefreshTarget();
            GetComponent<Button>().onClick.AddListener(OnClick);

            Initialized = true;
        }
    }

    private void OnClick()
    {
        LocalPlayerShip.SetWeaponType(_TargetWeaponType);
        // The target is recomputed after switching, so the button now offers a weapon other than
        // the new current one.
        RefreshTarget();
    }

    protected override float GetProgress()
    {
        return LocalPlayerShip.GetWeaponController(_TargetWeaponType).ReloadProgress;
    }

    protected override Color GetColor()
    {
        return Progress == 1 ? InactiveColor : RechargeColor;
    }


    private void RefreshTarget()
    {
        // Takes the first available weapon that is not current. With more than two weapons, this
        // is the first other weapon in list order.
        _TargetWeaponType = LocalPlayerShip.AvailableWeapons.First(a => a != LocalPlayerShip.WeaponType);
        _WeaponPreview.SetSelectedWeapon(_TargetWeaponType);
    }
}
