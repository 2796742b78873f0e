/*
 * Shows only the child of PreviewContainer named after the given weapon type, and does this only
 * on the first call or when the type changes.
 */
using UnityEngine;

public class WeaponPreview : MonoBehaviour
{
    public Transform PreviewContainer;

    private WeaponType _CurrentWeaponType;
    private bool _Initialized;


    public void SetSelectedWeapon(WeaponType weaponType)
    {
        // _Initialized forces the first call through even when the type equals the field's default
        // value.
        if (_CurrentWeaponType != weaponType || !_Initialized)
        {
            for (int i = 0; i < PreviewContainer.childCount; i++)
            {
                Transform previewTransform = PreviewContainer.GetChild(i);
                previewTransform.gameObject.SetActive(weaponType.ToString() == previewTransform.name);
            }

            _CurrentWeaponType = weaponType;
            _Initialized = true;
        }
    }
}
