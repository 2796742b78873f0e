using UnityEngine;
using GameAnalyticsSDK.Wrapper;

namespace GameAnalyticsSDK.Events
{
    /// <summary>
    /// Static entry points for progression events. Six overloads cover one to three tiers, with or
    /// without a score, and all route through CreateEvent.
    /// </summary>
    public static class GA_Progression
    {
        #region Progression Events
        
        /// <summary>
        /// New progression event (without score)
        /// </summary>
        /// <param name="progressionStatus">Progression state status</param>
        /// <param name="progression01">Main progression identifier you may use (minimum one progression tier is required)</param>
        public static void NewEvent(GAProgressionStatus progressionStatus, string progression01)
        {
            // Unused tiers and the missing score are passed as null. The overloads only ever fill
            // tiers left to right: 01, then 02, then 03.
            CreateEvent(progressionStatus,progression01, null,null, null);
        }

        /// <summary>
        /// New progression event (without score)
        /// </summary>
        /// <param name="progressionStatus">Progression state status</param>
        /// <param name="progression01">Main progression identifier you may use (minimum one progression tier is required)</param>
        /// <param name="progression02">Main progression identifier you may use (Optional)</param>
        public static void NewEvent(GAProgressionStatus progressionStatus, string progression01, string progression02)
        {
            CreateEvent(progressionStatus, progression01, progression02, null, null);
        }

        /// <summary>
        /// New progression event (without score)
        /// </summary>
        /// <param name="progressionStatus">Progression state status</param>
        /// <param name="progression01">Main progression identifier you may use (minimum one progression tier is required)</param>
        /// <param name="progression02">Main progression identifier you may use (Optional)</param>
        /// <param name="progression03">Main progression identifier you may use (Optional)</param>
        public static void NewEvent(GAProgressionStatus progressionStatus, string progression01, string progression02, string progression03)
        {
            CreateEvent(progressionStatus, progression01, progression02, progression03, null);
        }


        /// <summary>
        /// New progression event (with score)
        /// </summary>
        /// <param name="progressionStatus">Progression state status</param>
        /// <param name="progression01">Main progression identifier you may use (minimum one progression tier is required)</param>
        /// <param name="score">Numerical value signifying score of progression event</param>
        public static void NewEvent(GAProgressionStatus progressionStatus, string progression01, int score)
        {
            // Score is a plain int here and becomes nullable only inside CreateEvent, so a score
            // of 0 is still sent as a score.
            CreateEvent(progressionStatus, progression01, null, null, score);
        }


        /// <summary>
        /// New progression event (with score)
        /// </summary>
        /// <param name="progressionStatus">Progression state status</param>
        /// <param name="progression01">Main progression identifier you may use (minimum one progression tier is required)</param>
        /// <param name="progression02">Main progression identifier you may use (Optional)</param>
        /// <param name="score">Numerical value signifying score of progression event</param>
        public static void NewEvent(GAProgressionStatus progressionStatus, string progression01, string progression02, int score)
        {
            CreateEvent(progressionStatus, progression01, progression02, null, score);
        }

        /// <summary>
        /// New progression event (with score)
        /// </summary>
        /// <param name="progressionStatus">Progression state status</param>
        /// <param name="progression01">Main progression identifier you may use (minimum one progression tier is required)</param>
        /// <param name="progression02">Main progression identifier you may use (Optional)</param>
        /// <param name="progression03">Main progression identifier you may use (Optional)</param>
        /// <param name="score">Numerical value signifying score of progression event</param>
        public static void NewEvent(GAProgressionStatus progressionStatus, string progression01, string progression02, string progression03, int score)
        {
            CreateEvent(progressionStatus, progression01, progression02, progression03, score);
        }

        /// <summary>
        /// A null score selects the unscored wrapper call; any value, including 0 or a negative
        /// number, selects the scored one.
        /// </summary>
        static void CreateEvent(GAProgressionStatus progressionStatus, string progression01, string progression02, string progression03, int? score)
        {
            // Both wrapper calls take all three tiers; null tiers are passed on unchanged.
            if (score.HasValue)
                GA_Wrapper.AddProgressionEventWithScore(progressionStatus, progression01, progression02, progression03, score.Value);
            else
                GA_Wrapper.AddProgressionEvent(progressionStatus, progression01, progression02, progression03);
        }
        #endregion
    }
}
