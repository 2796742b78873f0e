// Stand-in for the GameAnalytics SDK's GameAnalyticsSDK.Wrapper.GA_Wrapper (the bridge to the native SDK): with no
// analytics service here, each event is written to the log.
using UnityEngine;

namespace GameAnalyticsSDK.Wrapper
{
    public class GA_Wrapper
    {
        public static void AddDesignEvent(string eventName, float eventValue)
        {
            Debug.Log("GameAnalytics design event: " + eventName + " = " + eventValue);
        }

        public static void AddDesignEvent(string eventName)
        {
            Debug.Log("GameAnalytics design event: " + eventName);
        }

        public static void AddProgressionEvent(GAProgressionStatus progressionStatus, string progression01, string progression02, string progression03)
        {
            Debug.Log("GameAnalytics progression event: " + ProgressionName(progressionStatus, progression01, progression02, progression03));
        }

        public static void AddProgressionEventWithScore(GAProgressionStatus progressionStatus, string progression01, string progression02, string progression03, int score)
        {
            Debug.Log("GameAnalytics progression event: " + ProgressionName(progressionStatus, progression01, progression02, progression03) + " score " + score);
        }

        public static void AddResourceEvent(GAResourceFlowType flowType, string currency, float amount, string itemType, string itemId)
        {
            Debug.Log("GameAnalytics resource event: " + flowType + ":" + currency + ":" + itemType + ":" + itemId + " amount " + amount);
        }

        /// <summary>
        /// Status and the tiers that are set, joined by ':' as the service names them.
        /// </summary>
        private static string ProgressionName(GAProgressionStatus progressionStatus, string progression01, string progression02, string progression03)
        {
            string name = progressionStatus + ":" + progression01;

            if (!string.IsNullOrEmpty(progression02))
                name += ":" + progression02;

            if (!string.IsNullOrEmpty(progression03))
                name += ":" + progression03;

            return name;
        }
    }
}
