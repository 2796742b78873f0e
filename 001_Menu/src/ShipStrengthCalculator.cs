/*
 * Scores a ship's strength as an integer from its unbuffed stats. The score is a weighted sum of a
 * defensive part (health, speed, ability levels) and an offensive part (main and secondary weapon
 * force).
 */
using DraviBex.SharedLogic.Modules;
using UnityEngine;

public static class ShipStrengthCalculator
{
    const float HealthCoeff = 0.075f;
    const float RotationSpeedCoeff = 0.75f;
    const float PercentageCoeff = 0.001f;
    const float SkillLevelCoeff = 10.0f;
    const float SecondaryWeaponCoeff = 0.55f;
    const float FinalCoeff = 0.45f;
    
    public static int Calculate(CommonProtocol.ShipData shipData)
    {
        ShipConfiguration shipConfiguration = ShipStatsConstructor.Construct(shipData, false);
        return Calculate(shipConfiguration);
    }

    public static int Calculate(ShipConfiguration shipConfiguration)
    {
        float defensiveForce = CalculateDefensiveForce(shipConfiguration);
        float offensiveForce = CalculateOffensiveForce(shipConfiguration);
        // The sum is scaled by 0.45 and truncated: defensive 100 and offensive 50 give 150 * 0.45
        // = 67.5, returned as 67.
        int finalForce = (int) ((offensiveForce + defensiveForce) * FinalCoeff);
        return finalForce;
    }

    static float CalculateDefensiveForce(ShipConfiguration shipConfiguration)
    {
        ShipStats shipStats = shipConfiguration.ShipStats;
        float healthValue = shipStats.GetRawFieldValue(ShipStatName.Health) * HealthCoeff;
        int speedValue = shipStats.GetRawFieldValue(ShipStatName.Speed);
        // Ability levels are read by field name, and each level adds 10.
        float skillValue = (shipStats.GetRawFieldValue("FirstAbilityLevel") + shipStats.GetRawFieldValue("SecondAbilityLevel")) * SkillLevelCoeff;
        return healthValue + speedValue + skillValue;
    }

    static float CalculateOffensiveForce(ShipConfiguration shipConfiguration)
    {        
        WeaponStats mainWeaponStats = shipConfiguration.MainWeaponStats;
        WeaponStats secondaryWeaponStats = shipConfiguration.SecondaryWeaponStats;
        int mainWeaponForce = CalculateWeaponForce(mainWeaponStats, shipConfiguration.ShipStats);
        int secondaryWeaponForce = CalculateWeaponForce(secondaryWeaponStats, shipConfiguration.ShipStats);        
        // The secondary weapon counts at 55 percent, and a missing weapon adds 0.
        return mainWeaponForce + secondaryWeaponForce * SecondaryWeaponCoeff;
    }

    static int CalculateWeaponForce(WeaponStats weaponStats, ShipStats shipStats)
    {
        if (weaponStats == null)
        {
            return 0;
        }

        int damageValue = weaponStats.GetRawFieldValue(ShipStatName.Damage);
        // Percentage stats are scaled by 0.001, and the ship's value multiplies the weapon's: ship
        // reload 200 and weapon reload 1000 give (0.2 + 1) * 1.0 = 1.2.
        float skillReload = shipStats.GetRawFieldValue(ShipStatName.WeaponReloadSpeed) * PercentageCoeff;
        float reloadValue = (skillReload + 1) * weaponStats.GetRawFieldValue(ShipStatName.WeaponReloadSpeed) * PercentageCoeff;
        float skillRotation = shipStats.GetRawFieldValue(ShipStatName.WeaponRotationSpeed) * PercentageCoeff;
        float rotationValue = (skillRotation + 1) * weaponStats.GetRawFieldValue(ShipStatName.WeaponRotationSpeed) * PercentageCoeff;
        float skillAccuracy = shipStats.GetRawFieldValue(ShipStatName.Accuracy) * PercentageCoeff;
        float accuracyValue = 0.5f + (skillAccuracy + 1) * weaponStats.GetRawFieldValue(ShipStatName.Accuracy) * PercentageCoeff;
        // Take damage 100, reload 1.2, weapon accuracy 800 with no ship bonus (0.5 + 0.8 = 1.3)
        // and rotation 500 (0.5 * 0.75 = 0.375). The force is 156.375, truncated to 156.
        return (int)((damageValue * reloadValue * accuracyValue) + (rotationValue * RotationSpeedCoeff));
    }
}
