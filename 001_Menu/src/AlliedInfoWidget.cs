/*
 * Shows a ship's nickname and its health bar. A null ship blanks the name but leaves the health
 * bar on its previous ship.
 */
using U = UnityEngine.UI;

public class AlliedInfoWidget : SingletonBehaviour<AlliedInfoWidget>
{
    public HealthBarWidget HealthBar;
    public U.Text NickNameText;

    public void SetShip(ShipController ship)
    {
        if (ship == null)
        {
            NickNameText.text = string.Empty;
            return;
        }
        NickNameText.text = ship.NickName;
        HealthBar.SetShipController(ship);
    }
}
