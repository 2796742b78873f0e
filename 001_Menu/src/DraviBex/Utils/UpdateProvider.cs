using System;
using UnityEngine;

namespace DraviBex.Utils
{
    /// <summary>
    /// Gives plain classes, such as the request queue, the game's per-frame tick.
    /// </summary>
    public class UpdateProvider : MonoBehaviour
    {
        public event Action OnUpdate;

        private void Update()
        {
            if (OnUpdate != null)
            {
                OnUpdate();
            }
        }
    }
}
