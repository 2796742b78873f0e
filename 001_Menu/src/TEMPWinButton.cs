/*
 * Opens the exit-game dialog on click and hides itself when the local player's ship dies.
 */
using UnityEngine;
using UnityEngine.UI;

public class TEMPWinButton : MonoBehaviour
{

    private void Start()
    {
        GetComponent<Button>().onClick.AddListener(WindowsIntializers.ShowExitGameDialog);
        ShipController.OnDeath += OnLocalPlayerDeath;
    }

    private void OnDestroy()
    {
        // OnDeath is static, so unsubscribing keeps it from holding on to this destroyed
        // component.
        ShipController.OnDeath -= OnLocalPlayerDeath;
    }

    private void OnLocalPlayerDeath(ShipController ship)
    {
        // Deaths of other ships are ignored.
        if (!ship.IsLocalPlayerShip)
        {
            return;
        }
        gameObject.SetActive(false);
    }
}
