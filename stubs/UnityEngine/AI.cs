// Stand-in for the Unity engine's API: UnityEngine.AI navigation. No NavMesh is baked here, so path and position queries
// answer that nothing is found.
namespace UnityEngine.AI
{
    public sealed class NavMeshPath
    {
        private Vector3[] _Corners = new Vector3[0];

        public Vector3[] corners => _Corners;

        public void ClearCorners()
        {
            _Corners = new Vector3[0];
        }
    }

    public struct NavMeshHit
    {
        public Vector3 position { get; set; }
    }

    public static class NavMesh
    {
        public const int AllAreas = -1;

        public static bool CalculatePath(Vector3 sourcePosition, Vector3 targetPosition, int areaMask, NavMeshPath path)
        {
            path.ClearCorners();
            return false;
        }

        public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
        {
            hit = new NavMeshHit { position = new Vector3(float.PositiveInfinity, float.PositiveInfinity, float.PositiveInfinity) };
            return false;
        }
    }
}
