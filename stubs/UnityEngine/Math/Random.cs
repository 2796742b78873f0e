// Stand-in for the Unity engine's API: Random (Range with an inclusive float and an exclusive int maximum).
namespace UnityEngine
{
    public static class Random
    {
        private static System.Random _Random = new System.Random();

        /// <summary>
        /// NextDouble is below 1, so value and the float Range never reach 1 or max; in Unity both
        /// ends are inclusive.
        /// </summary>
        public static float value => (float)_Random.NextDouble();

        public static float Range(float min, float max)
        {
            return min + (float)_Random.NextDouble() * (max - min);
        }

        public static int Range(int min, int max)
        {
            if (min >= max)
                return min;
            return _Random.Next(min, max);
        }

        public static Vector2 insideUnitCircle
        {
            get
            {
                float angle = Range(0f, 2f * Mathf.PI);
                float radius = Mathf.Sqrt(value);
                return new Vector2(Mathf.Cos(angle) * radius, Mathf.Sin(angle) * radius);
            }
        }

        public static Vector3 onUnitSphere
        {
            get
            {
                float z = Range(-1f, 1f);
                float angle = Range(0f, 2f * Mathf.PI);
                float r = Mathf.Sqrt(1f - z * z);
                return new Vector3(r * Mathf.Cos(angle), r * Mathf.Sin(angle), z);
            }
        }
    }
}
