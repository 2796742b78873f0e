/*
 * Fills the loading-screen preview of the ship selected in Backend when the component wakes, and
 * leaves every field untouched if no ship is selected. It takes the ship's definition from the
 * container and writes the ship's sprite, name, tier as a Roman numeral, computed strength and
 * type icon into the UI. The name, tier and icon then get one tint and the background another,
 * each chosen by the ship's category.
 */
using DraviBex.SharedLogic.Modules;
using UnityDI;
using UnityEngine;
using UnityEngine.UI;

public class GameLoadingShipPreview : MonoBehaviour
{
    #region Fields

    public Image ShipView;
    public Image ShipTypeIcon;
    public Image Background;
    public Text ShipTier;
    public Text ShipName;
    public Text ShipForce;

    #endregion

    #region Methods

    private void Awake()
    {
        if(Backend.SelectedShip != null)
        {
            DefinitionsContainer container = ContainerHolder.Container.Resolve<DefinitionsContainer>();
            ShipDef shipDef = container.Defs.ShipDefDict[Backend.SelectedShip.ShipModelID];
            var ship = Backend.SelectedShip;

            int force = ShipStrengthCalculator.Calculate(ship);
     
            ShipView.sprite = Caches.ShipPreviews.Get(shipDef.PreviewIndex);
            ShipName.text = shipDef.Name;
            ShipTier.text = shipDef.Tier.ToRomanString();
            ShipForce.text = force.ToSpacedString();
            ShipTypeIcon.sprite = Caches.ShipIcons.Get(shipDef.ShipType);

            // ShipForce is not tinted and keeps whatever color it already has.
            Color textColor = GetTextColor(shipDef);
            Color backgroundColor = GetBackgroundColor(shipDef);

            ShipName.color = textColor;
            ShipTier.color = textColor;
            ShipTypeIcon.color = textColor;
            Background.color = backgroundColor;
        }
    }

    /// <summary>
    /// Social is tested before premium, so a definition flagged as both gets the social color.
    /// </summary>
    private Color GetTextColor(ShipDef shipDef)
    {
        if (shipDef.IsSocial)
            return ColorConfig.Instance.SocialColor;

        if (shipDef.IsPremium)
            return ColorConfig.Instance.PremiumColor;

        return ColorConfig.Instance.NormalColor;
    }

    /// <summary>
    /// Uses the same order as GetTextColor, so the background always matches the text's category.
    /// </summary>
    private Color GetBackgroundColor(ShipDef shipDef)
    {
        if (shipDef.IsSocial)
            return ColorConfig.Instance.SNBackgroundSocialColor;

        if (shipDef.IsPremium)
            return ColorConfig.Instance.SNBackgroundPremiumColor;

        return ColorConfig.Instance.SNBackgroundNormalColor;
    }

    #endregion
}
