/*
 * Holds the palette colors for game, menu, ship node and blueprint views as one shared asset. The
 * Header attributes only group the fields in the Unity inspector. BlueprintBackgrounds is a list
 * of colors, so its entries are read by index.
 */
using System.Collections.Generic;
using UnityEngine;

public class ColorConfig : Tools.SingletonScriptableObject<ColorConfig>
{
    [Header("Game")]
    public Color AlliedColor;
    public Color HostileColor;
    public Color NeutralColor;
    public Color MiniMapControlPoint;
    public Color LocalPlayerColor;
    public Color DeadColor;
    public Color FadeToDeadColor;
    public Color LightestBlack;
    public Color LightBlack;
    public Color DarkBlack;

    [Header("Menu")]
    public Color NormalColor;
    public Color PremiumColor;
    public Color SocialColor;
    
    public Color BlackButtonColor;
    public Color MenuGreenColor;
    public Color MenuRedColor;

    public Color DisabledWhiteColor;

    [Header("ShipNode")]
    public Color SNBackgroundNormalColor;
    public Color SNBackgroundPremiumColor;
    public Color SNBackgroundSocialColor;
    public Color SNBackgroundBoughtColor;

    [Header("Blueprint")]
    public List<Color> BlueprintBackgrounds;
}
