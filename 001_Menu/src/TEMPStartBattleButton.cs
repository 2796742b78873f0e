/*
 * Starts a battle on click and disables the button while the hangar overrides the selected ship,
 * checking again whenever the viewed ship changes.
 */
using UnityEngine;
using UnityEngine.UI;

public class TEMPStartBattleButton : MonoBehaviour
{
    private Button _Button;

	private void Start ()
	{
	    _Button = GetComponent<Button>();
        _Button.onClick.AddListener(ApplicationManager.NavigateToGame);
	    SingletonBehaviour<HangarController>.Instance.OnViewedShipChanged += Refresh;
        Refresh();
    }

    private void OnDestroy()
    {
        // The hangar singleton may already be gone during teardown; this check skips unsubscribing
        // then.
        if (SingletonBehaviour<HangarController>.Instance != null)
        {
            SingletonBehaviour<HangarController>.Instance.OnViewedShipChanged -= Refresh;
        }
    }

    private void Refresh()
    {
        bool interactible = !SingletonBehaviour<HangarController>.Instance.OverrideSelectedShip;
        _Button.interactable = interactible;
    }
}
