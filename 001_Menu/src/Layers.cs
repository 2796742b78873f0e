/*
 * Holds the project's layer names and the bitmasks built from them once, so physics queries reuse
 * the masks instead of looking names up each time. Damagable combines DamageObstacle with Ship,
 * and PhysicalObstacles combines NavigationObstacle with Ship.
 */
using UnityEngine;

public static class Layers
{
    public static class Names
    {
        public const string Default = "Default";
        public const string Ship = "Ship";
        public const string NavigationObstacle = "NavigationObstacle";
        public const string DamageObstacle = "DamageObstacle";
    }

    public static class Masks
    {
        public static int Default { get; private set; }
        public static int Ship { get; private set; }
        public static int NavigationObstacle { get; private set; }
        public static int DamageObstacle { get; private set; }
        public static int Damagable { get; private set; }
        public static int PhysicalObstacles { get; private set; }

        /// <summary>
        /// The static constructor runs on the first access to any Masks property. Each combined
        /// mask is the bitwise union of its layers, so a query with Damagable hits objects on
        /// either of its two layers.
        /// </summary>
        static Masks()
        {
            Default = LayerMask.GetMask(Names.Default);
            Ship = LayerMask.GetMask(Names.Ship);

            Damagable = LayerMask.GetMask(Names.DamageObstacle, Names.Ship);

            NavigationObstacle = LayerMask.GetMask(Names.NavigationObstacle);
            DamageObstacle = LayerMask.GetMask(Names.DamageObstacle);
            PhysicalObstacles = LayerMask.GetMask(Names.NavigationObstacle, Names.Ship);
        }
    }
}
