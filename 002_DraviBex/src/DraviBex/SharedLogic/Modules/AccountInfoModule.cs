/*
 * Keeps a player's account profile as MessagePack state: the username, whether the next rename is
 * free, and a premium expiry stored as DateTime ticks. A fresh state gets a generated nickname
 * made from a random adjective and a random noun taken from the nickname definitions, each
 * title-cased. A player rename must pass the length and space checks, then either uses up the
 * single free change or is charged hard currency through CurrencyModule. Premium is active while
 * the stored ticks exceed the command timestamp, and added days extend from whichever of the two
 * is later.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DraviBex.SharedLogicBase;
using S;
using UnityDI;

namespace DraviBex.SharedLogic.Modules
{
    /// <summary>
    /// The MessagePack keys 0 to 2 define the saved layout, so renumbering them breaks reading of
    /// existing state.
    /// </summary>
    [MessagePack.MessagePackObject(keyAsPropertyName: false)]
    public class AccountInfoModuleState
    {
        [MessagePack.Key(0)]
        public string Username;
        [MessagePack.Key(1)]
        public bool CanChangeUsernameForFree;
        [MessagePack.Key(2)]
        public long PremiumExpirationTimestamp;
    }

    [System.Serializable]
    public class NickGenerationDef
    {
        public string Adjective;
        public string Noun;
    }

    [System.Serializable]
    public class BotNameDef
    {
        public string Nickname;
    }

    public class AccountInfoModule : SharedLogicModule<AccountInfoModuleState>
    {
        [UnityDI.Dependency]
        [DraviBex.Serialization.GooglePageRef("NicknameSources")]
        private List<NickGenerationDef> _NickGenerationDefs;
        [UnityDI.Dependency]
        [DraviBex.Serialization.GooglePageRef("BotNames")]
        private List<BotNameDef> _BotNameDefs;

        [Dependency]
        private CurrencyModule _CurrencyModule;
        [Dependency]
        private DWRandomModule _RandomModule;

        public AccountInfoModule() { }

        /// <summary>
        /// Compares against CommandTimestamp, not wall-clock time, so the result depends on the
        /// command being executed; the default expiry of 0 ticks is never active.
        /// </summary>
        public bool PremiumAccountActive => State.PremiumExpirationTimestamp > CommandTimestamp.Ticks;
        public string Username => State.Username;
        public bool CanChangeUsernameForFree => State.CanChangeUsernameForFree;
        public int ChangeUsernameSoftCost => 0;
        public int ChangeUsernameHardCost => 100;

        public override void MakeDefaultState()
        {
            State = new AccountInfoModuleState
            {
                CanChangeUsernameForFree = true,
                Username = GenerateNickname(),
                PremiumExpirationTimestamp = 0
            };
        }

        /// <summary>
        /// Returns true when the trimmed text contains no space character; null or empty gives
        /// false. Only the space character is tested, so a tab inside the name passes.
        /// </summary>
        public bool CheckInvalidSymbols(string value)
        {
            if (string.IsNullOrEmpty(value))
                return false;

            return !value.Trim().Contains(" ");
        }

        /// <summary>
        /// Accepts 3 to 20 characters after trimming, both inclusive: "  ab  " trims to 2 and
        /// fails, a 20-character name passes and a 21-character one fails.
        /// </summary>
        public bool CheckSize(string value)
        {
            if (value == null)
                return false;

            var trimmedValue = value.Trim();
            if (trimmedValue.Length < 3)
                return false;

            if (trimmedValue.Length > 20)
                return false;
                
            return true;
        }

        /// <summary>
        /// The result is in ticks, not days; an expiry earlier than currentTime gives a negative
        /// difference, which is clamped to 0.
        /// </summary>
        public long GetPremiumAccountTimeLeft(System.DateTime currentTime)
        {
            return System.Math.Max(State.PremiumExpirationTimestamp - currentTime.Ticks, 0);
        }

        ///Game Commands

        [SharedCommand]
        internal void ResetState()
        {
            MakeDefaultState();
        }

        [SharedCommand]
        internal void SetUsername(string username, bool playerAction)
        {
            // A player rename that fails either check is dropped silently and costs nothing.
            if (playerAction)
            {
                if (!CheckSize(username) || !CheckInvalidSymbols(username))
                    return;

                // The first valid player rename is free and clears the flag, so each later one
                // goes through PurchaseItem with 0 soft and 100 hard; if that fails, the name
                // stays as it was.
                if (State.CanChangeUsernameForFree)
                {
                    State.Username = username;
                    State.CanChangeUsernameForFree = false;
                }
                else if (_CurrencyModule.PurchaseItem(ChangeUsernameSoftCost, ChangeUsernameHardCost))
                {
                    State.Username = username;
                }
            }
            else
            {
                // A rename that is not a player action applies only while the free change is
                // unused and leaves the flag set, so the player's own first rename is still free.
                if (State.CanChangeUsernameForFree)
                    State.Username = username;
            }
        }

        ///Backport Commands
        internal void AddPremiumAccountDays(int days)
        {
            // Running premium is extended from its current expiry, otherwise from the command
            // timestamp: 5 days left plus 30 gives 35 days from now, while an expired account gets
            // 30.
            DateTime newDate = PremiumAccountActive ? new DateTime(State.PremiumExpirationTimestamp) : CommandTimestamp;
            newDate += new TimeSpan(days, 0, 0, 0);
            State.PremiumExpirationTimestamp = newDate.Ticks;
        }

        /// <summary>
        /// Adjectives and nouns are filtered separately for null or empty values, so a row can
        /// supply just one part; every candidate has weight 1.0, giving an equal chance.
        /// </summary>
        private string GenerateNickname()
        {
            var safeAdjectives = _NickGenerationDefs.Select(a => a.Adjective).Where(a => !string.IsNullOrEmpty(a)).ToList();
            var safeNouns = _NickGenerationDefs.Select(a => a.Noun).Where(a => !string.IsNullOrEmpty(a)).ToList();
            
            var adjective = ToTitleCase(_RandomModule.ChooseByRandom(safeAdjectives, (_) => 1.0f));
            var noun = ToTitleCase(_RandomModule.ChooseByRandom(safeNouns, (_) => 1.0f));

            return adjective + noun;
        }

        /// <summary>
        /// Uppercases the first character and lowercases the rest, so "sWIFT" becomes "Swift";
        /// First() needs a non-empty string.
        /// </summary>
        static string ToTitleCase(string input)
        {
            var firstChar = input.First();
            return firstChar.ToString().ToUpper() + input.Substring(1).ToLower();
        }
    }
}

namespace S
{
    [MessagePack.MessagePackObject(keyAsPropertyName: false)]
    public class AccountInfoModule_ResetState
    {
    }

    /// <summary>
    /// Payload of the SetUsername command; keys 1 and 2 carry the method's two arguments in order.
    /// </summary>
    [MessagePack.MessagePackObject(keyAsPropertyName: false)]
    public class AccountInfoModule_SetUsername
    {
        [MessagePack.Key(1)]
        public string username { get; set; }
        [MessagePack.Key(2)]
        public bool playerAction { get; set; }
    }
}
