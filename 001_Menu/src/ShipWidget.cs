/*
 * Fills a ship card from a ShipDef. It sets the preview and type icon from caches, the name, the
 * tier in Roman numerals, and a power figure. Text and background colours come from the colour
 * config according to the ship's category.
 */
using DraviBex.SharedLogic.Modules;
using DraviBex.SharedLogicBase;
using Tools;
using UnityDI;
using UnityEngine;
using UnityEngine.UI;

public class ShipWidget : MonoBehaviour
{
    [Header("Content")]
    public Image ShipTypeIcon;
    public Text ShipTier;
    public Text ShipName;
    public Image ShipBackground;
    public Image ShipView;
    public Text ShipForce;


    public void Refresh(ShipDef shipDef)
    {
        ShipView.sprite = Caches.ShipPreviews.Get(shipDef.PreviewIndex);

        ISharedLogic sharedLogic = ContainerHolder.Container.Resolve<ISharedLogic>();
        ShipModule shipModule = sharedLogic.GetModule<ShipModule>();
        CommonProtocol.ShipData shipData = shipModule.CreateShipData(shipDef);
        // Power is computed from ship data that the shared ShipModule builds from the definition.
        int power = ShipStrengthCalculator.Calculate(shipData);

        Color textColor = GetTextColor(shipDef);
        Color backColor = GetBackgroundColor(shipDef);

        ShipName.text = shipDef.Name;
        ShipTier.text = Utils.ToRomanString(shipDef.Tier + 1);
        ShipForce.text = Utils.ToSpacedString(power);
        ShipTypeIcon.sprite = Caches.ShipIcons.Get(shipDef.ShipType);

        ShipName.color = textColor;
        ShipTier.color = textColor;
        ShipTypeIcon.color = textColor;
        ShipBackground.color = backColor;
    }

    private Color GetTextColor(ShipDef shipDef)
    {
        // Social takes precedence over premium when both flags are set. Otherwise the normal
        // colour is used.
        if (shipDef.IsSocial)
        {
            return SingletonScriptableObject<ColorConfig>.Instance.SocialColor;
        }
        if (shipDef.IsPremium)
        {
            return SingletonScriptableObject<ColorConfig>.Instance.PremiumColor;
        }
        return SingletonScriptableObject<ColorConfig>.Instance.NormalColor;
    }

    private Color GetBackgroundColor(ShipDef shipDef)
    {
        // Uses the same precedence as the text colour.
        if (shipDef.IsSocial)
        {
            return SingletonScriptableObject<ColorConfig>.Instance.SNBackgroundSocialColor;
        }
        if (shipDef.IsPremium)
        {
            return SingletonScriptableObject<ColorConfig>.Instance.SNBackgroundPremiumColor;
        }
        return SingletonScriptableObject<ColorConfig>.Instance.SNBackgroundNormalColor;
    }
}
