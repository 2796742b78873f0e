using DraviBex.SharedLogic.Modules;
using GameAnalyticsSDK;
using GameAnalyticsSDK.Events;
using UnityEngine;

namespace Integrations.GameAnalyticsIntegrations
{
    /// <summary>
    /// The game's analytics events: battles as progression events, the rest as design events, and
    /// the currency changes of each tagged command as resource events.
    /// </summary>
    public static class GAController
    {
        private const string MatchCountKey = "MatchCount";

        private static CurrencyModule _CurrencyModule;
        private static string _ItemType;
        private static string _ItemId;
        private static int _Soft;
        private static int _Hard;

        /// <summary>
        /// Battles finished on this device, kept across sessions.
        /// </summary>
        public static int MatchCount
        {
            get { return PlayerPrefs.GetInt(MatchCountKey, 0); }
            private set { PlayerPrefs.SetInt(MatchCountKey, value); }
        }

        #region Resources

        /// <summary>
        /// Tags the currency changes of the command that follows with this item, so a purchase
        /// shows as a sink and a reward as a source. The balances are taken now and compared on
        /// each change.
        /// </summary>
        public static void SetupResourceTransaction(string itemType, string itemId)
        {
            CurrencyModule currencyModule = Backend.SharedLogic.GetModule<CurrencyModule>();

            // A new shared logic (another profile) brings a new module to follow.
            if (_CurrencyModule != currencyModule)
            {
                _CurrencyModule = currencyModule;
                _CurrencyModule.OnSoftChanged.Subscribe(OnCurrencyChanged);
                _CurrencyModule.OnHardChanged.Subscribe(OnCurrencyChanged);
            }

            _ItemType = itemType;
            _ItemId = itemId;
            _Soft = currencyModule.Soft;
            _Hard = currencyModule.Hard;
        }

        private static void OnCurrencyChanged()
        {
            SendResourceEvent("Soft", _CurrencyModule.Soft - _Soft);
            SendResourceEvent("Hard", _CurrencyModule.Hard - _Hard);
            _Soft = _CurrencyModule.Soft;
            _Hard = _CurrencyModule.Hard;
        }

        private static void SendResourceEvent(string currency, int amount)
        {
            if (amount != 0)
                GA_Resource.NewEvent(amount > 0 ? GAResourceFlowType.Source : GAResourceFlowType.Sink, currency, Mathf.Abs(amount), _ItemType, _ItemId);
        }

        #endregion

        #region Battle

        public static void OnLoadingFinished(float duration)
        {
            GA_Design.NewEvent("Loading:" + ApplicationManager.TargetLevelName, duration);
        }

        public static void OnStartGame()
        {
            GA_Progression.NewEvent(GAProgressionStatus.Start, ApplicationManager.TargetLevelName);
        }

        /// <summary>
        /// A won battle completes the level and a lost one fails it, scored by the damage dealt.
        /// </summary>
        public static void OnFinishGame(BattleResult result)
        {
            MatchCount++;
            GAProgressionStatus status = result.BattleResultData.HasWin ? GAProgressionStatus.Complete : GAProgressionStatus.Fail;
            GA_Progression.NewEvent(status, ApplicationManager.TargetLevelName, result.EndGameReason.ToString(), result.Damage);
        }

        public static void OnLeaveGame()
        {
            GA_Design.NewEvent("Battle:Leave:" + ApplicationManager.TargetLevelName);
        }

        public static void OnFirstBlood(float time)
        {
            GA_Design.NewEvent("Battle:FirstBlood", time);
        }

        #endregion

        #region Menu

        public static void OnAdvertisementRequest()
        {
            GA_Design.NewEvent("Advertisement:Request");
        }

        public static void OnAdvertisementChest()
        {
            GA_Design.NewEvent("Advertisement:Chest");
        }

        public static void OnAdvertisementGold()
        {
            GA_Design.NewEvent("Advertisement:Gold");
        }

        public static void OnCaptainLevelUp(int level)
        {
            GA_Design.NewEvent("Captain:LevelUp", level);
        }

        public static void OnHangarOfferClick(string offer)
        {
            GA_Design.NewEvent("Hangar:OfferClick:" + offer);
        }

        public static void OnOpenChest(string chestId)
        {
            GA_Design.NewEvent("Chest:Open:" + chestId);
        }

        public static void OnShipPurchase(string shipId)
        {
            GA_Design.NewEvent("Ship:Purchase:" + shipId);
        }

        #endregion
    }
}
