using UnityEngine;
using GameAnalyticsSDK.Wrapper;

namespace GameAnalyticsSDK.Events
{
    /// <summary>
    /// Static entry points for design events. Both overloads route through CreateNewEvent so the
    /// choice between a valued and an unvalued event is made in one place.
    /// </summary>
    public static class GA_Design
    {
        #region Design Events
        
        /// <summary>
        /// This method helps with sending your design events for your game. It is recommended to only send design events from the client for singleplayer games and other games without authorative servers.
        /// </summary>
        /// <param name="eventName">Event name will be put together with a main event "design" like so: design:eventName - eventName can be hierachical like "event1:event2:event3"</param>
        /// <param name="eventValue">Float values can be associated with your design events.</param>
        /// <example>
        /// Send design events.
        /// <code>
        /// GA_Design.NewEvent("eventName", 0.5f); // Sending design event with value
        /// GA_Design.NewEvent("eventName"); // Sending design event without value
        /// </code>
        /// </example>
        public static void NewEvent(string eventName, float eventValue)
        {
            CreateNewEvent(eventName, eventValue);
        }

        /// <summary>
        /// This method helps with sending your design events for your game. It is recommended to only send design events from the client for singleplayer games and other games without authorative servers.
        /// </summary>
        /// <param name="eventName">Event name will be put together with a main event "design" like so: design:eventName - eventName can be hierachical like "event1:event2:event3"</param>
        /// <example>
        /// Send design events.
        /// <code>
        /// GA_Design.NewEvent("eventName", 0.5f); // Sending design event with value
        /// GA_Design.NewEvent("eventName"); // Sending design event without value
        /// </code>
        /// </example>
        public static void NewEvent(string eventName)
        {
            // Null, not 0, marks "no value"; passing 0 would send a real value of 0.
            CreateNewEvent(eventName, null);
        }

        static void CreateNewEvent(string eventName, float? eventValue)
        {
            // The nullable picks the wrapper overload, so an event without a value stays distinct
            // from one valued 0.
            if (eventValue.HasValue)
                GA_Wrapper.AddDesignEvent(eventName, eventValue.Value);
            else
                GA_Wrapper.AddDesignEvent(eventName);
        }
        
        #endregion
    }
}
