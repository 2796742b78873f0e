using UnityEngine;
using GameAnalyticsSDK.Wrapper;

namespace GameAnalyticsSDK.Events
{
    /// <summary>
    /// A thin pass-through: the arguments reach GA_Wrapper unchanged, with no check here on the
    /// flow type, the amount's sign or empty currency and item ids.
    /// </summary>
    public static class GA_Resource
    {        
        #region Resource Events

        /// <summary>
        /// New Resource event
        /// </summary>
        /// <param name="flowType">Flow type (is the "Source" or "Sink" of the "Virtual Currency").</param>
        /// <param name="currency">Name of currency</param>
        /// <param name="amount">Amount of Virtual Currency</param>
        /// <param name="itemType">Item type to group the item</param>
        /// <param name="itemId">Id of item.</param>
        public static void NewEvent(GAResourceFlowType flowType, string currency, float amount, string itemType, string itemId)
        {
            GA_Wrapper.AddResourceEvent(flowType, currency, amount, itemType, itemId);
        }
        #endregion

    }
}
