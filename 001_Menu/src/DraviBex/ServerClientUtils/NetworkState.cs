using UnityEngine;

namespace DraviBex.ServerClientUtils
{
    /// <summary>
    /// Registered with the backend services; nothing reads it.
    /// </summary>
    public class NetworkState : MonoBehaviour
    {
    }
}
