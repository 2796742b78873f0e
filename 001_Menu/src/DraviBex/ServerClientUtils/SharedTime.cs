using System;
using UnityEngine;

namespace DraviBex.ServerClientUtils
{
    /// <summary>
    /// The server's clock, followed from the time in each backend answer, so timers do not depend on
    /// the device clock.
    /// </summary>
    public class SharedTime : MonoBehaviour
    {
        private TimeSpan? _Offset;

        /// <summary>
        /// UTC. Until the first answer it is default(DateTime), before the Unix epoch, which callers
        /// wait out.
        /// </summary>
        public DateTime Now
        {
            get
            {
                return _Offset.HasValue ? DateTime.UtcNow + _Offset.Value : default(DateTime);
            }
        }

        public void Synchronize(long serverTicks)
        {
            _Offset = new DateTime(serverTicks, DateTimeKind.Utc) - DateTime.UtcNow;
        }
    }
}
