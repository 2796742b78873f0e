using UnityEngine;

namespace DraviBex.ClientConfig
{
    /// <summary>
    /// The client's settings asset, loaded from Resources by its type name.
    /// </summary>
    public class Config : ScriptableObject
    {
        /// <summary>
        /// Base address of the backend; each request is posted to it plus the request name.
        /// </summary>
        public string ServerUrl;
    }
}
