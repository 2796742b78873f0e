/*
 * Switches the local ship to this button's WeaponType on click, shows the matching icon and fills
 * an image with that weapon's reload progress.
 */
using UnityEngine;
using UnityEngine.UI;

public class TEMPWeaponSwitchButton : MonoBehaviour
{
    public RectTransform IconsRoot;
    public Image Fill;
    /// <summary>
    /// Must be set before Start, because the icon is chosen only there.
    /// </summary>
    public WeaponType WeaponType { get; set; }

    private void Start()
    {
        GetComponent<Button>().onClick.AddListener(() => { ShipController.LocalPlayerShip.SetWeaponType(WeaponType); });
        RefreshIcon();
    }

    private void Update()
    {
        Fill.fillAmount = ShipController.LocalPlayerShip.GetWeaponController(WeaponType).ReloadProgress;
    }
    
    private void RefreshIcon()
    {
        for (int i = 0; i < IconsRoot.childCount; i++)
        {
            Transform icon = IconsRoot.GetChild(i);
            // An icon is shown when its child name equals the enum name.
            icon.gameObject.SetActive(icon.name == WeaponType.ToString());
        }
    }
}
