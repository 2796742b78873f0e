/// <summary>
/// Collects string constants whose values are slash-separated paths, grouped by their first segment
/// such as Loading, Game, Graphics, MainMenu, Windows or OverTexts. Callers refer to a named
/// constant instead of repeating the literal path. Most constants name one full entry, while those
/// ending in a slash or underscore are only prefixes. Because every member is const, each value is
/// compiled into the code that uses it.
/// </summary>
public class LocalizationConst
{
    public const string Loading_BuildVersion = "Loading/BuildVersion";

    /// <summary>
    /// The path segment is BattleResulPanel as written, and new keys in this group must use the
    /// same segment.
    /// </summary>
    public const string Game_BattleResulPanel_EnemyTeamDefeated = "Game/BattleResulPanel/EnemyTeamDefeated";
    public const string Game_BattleResulPanel_YourTeamDefeated = "Game/BattleResulPanel/YourTeamDefeated";
    public const string Game_BattleResulPanel_TimeIsUp = "Game/BattleResulPanel/TimeIsUp";
    public const string Game_BattleResulPanel_WinByPoints = "Game/BattleResulPanel/WinByPoints";
    public const string Game_BattleResulPanel_DefeatedByPoints = "Game/BattleResulPanel/DefeatedByPoints";
    public const string Game_BattleResulPanel_Leave = "Game/BattleResulPanel/Leave";
    public const string Game_BattleResulPanel_Soft = "Game/BattleResulPanel/Soft";
    /// <summary>
    /// The Hard constant resolves to the Gold entry, not to a path ending in Hard.
    /// </summary>
    public const string Game_BattleResulPanel_Hard = "Game/BattleResulPanel/Gold";
    public const string Game_BattleResulPanel_Experience = "Game/BattleResulPanel/Experience";

    /// <summary>
    /// Graphics quality keys, one per level: Low, High and Ultra.
    /// </summary>
    public const string Graphics_Low = "Graphics/Low";
    public const string Graphics_High = "Graphics/High";
    public const string Graphics_Ultra = "Graphics/Ultra";

    /// <summary>
    /// Captain skills panel keys for locked, pumped, needs-points and take-skill states.
    /// </summary>
    public const string MainMenu_CaptainSkillsPanel_SkillLoked = "MainMenu/CaptainSkillsPanel/SkillLoked";
    public const string MainMenu_CaptainSkillsPanel_SkillPumped = "MainMenu/CaptainSkillsPanel/SkillPumped";
    public const string MainMenu_CaptainSkillsPanel_NeedSkillPoints = "MainMenu/CaptainSkillsPanel/NeedSkillPoints";
    public const string MainMenu_CaptainSkillsPanel_TakeSkill = "MainMenu/CaptainSkillsPanel/TakeSkill";

    /// <summary>
    /// Matchmaking status keys, one per stage of finding and joining a match.
    /// </summary>
    public const string MatchmakingStatus_FindingPlayers = "MatchmakingStatus/FindingPlayers";
    public const string MatchmakingStatus_PreparingGame = "MatchmakingStatus/PreparingGame";
    public const string MatchmakingStatus_JoiningMatch = "MatchmakingStatus/JoiningMatch";
    public const string MatchmakingStatus_Connecting = "MatchmakingStatus/Connecting";

	public const string Game_Connection_Lost = "Game/Game/ConnectionLost";
	public const string Game_Connection_Timeout = "Game/ConnectionTimeout";

	public const string MainMenu_Shop_Shop = "MainMenu/Shop/Shop";
	public const string MainMenu_Shop_ShopChests = "MainMenu/Shop/ShopChests";

    /// <summary>
    /// Ship tree keys for slot limits, captain level limits and the daily bonus condition.
    /// </summary>
    public const string MainMenu_ShipTree_NoFreeSlots = "MainMenu/ShipTree/NoFreeSlots";
    public const string MainMenu_ShipTree_CaptianLevelRestrict = "MainMenu/ShipTree/CaptianLevelRestrict";
    public const string MainMenu_ShipTree_DailyBonusCondition = "MainMenu/ShipTree/DailyBonusCondition";
    public const string MainMenu_ShipTree_CaptianLevelRestrictOnShip = "MainMenu/ShipTree/CaptianLevelRestrictOnShip";

    public const string MainMenu_Port_SetNickName = "MainMenu/Port/SetNickName";

    /// <summary>
    /// Window header keys for buying ships and for the real currency shop.
    /// </summary>
    public const string Windows_BuyShipWindow_BuyShipWindowHead = "Windows/BuyShipWindow/BuyShipWindowHead";
    public const string Windows_RealCurrencyShopWindow_CurrencyShopWindowHead = "Windows/RealCurrencyShopWindow/CurrencyShopWindowHead"; 

    public const string Windows_ExitGame_IsExitGame = "Windows/ExitGame/IsExitGame";
    public const string Windows_ExitGame_ExitGameApply = "Windows/ExitGame/ExitGameApply";

    /// <summary>
    /// Nickname window keys cover three outcomes: bad size, bad symbols and valid.
    /// </summary>
    public const string Windows_ChangeNickNameWindow_InvalidSize = "Windows/ChangeNickNameWindow/InvalidSize";
    public const string Windows_ChangeNickNameWindow_InvalidSymbols = "Windows/ChangeNickNameWindow/InvalidSymbols";
    public const string Windows_ChangeNickNameWindow_NicknameIsValid = "Windows/ChangeNickNameWindow/NicknameIsValid";

    /// <summary>
    /// This NoFreeSlots key lives under Windows/BuyShip and is distinct from the MainMenu/ShipTree
    /// one. Each string names its own entry.
    /// </summary>
    public const string Windows_BuyShip_NoFreeSlots = "Windows/BuyShip/NoFreeSlots";
    public const string Windows_BuyBlueprint_NeedBlueprintsMessage = "Windows/BuyBlueprint/NeedBlueprintsMessage";

    public const string Windows_SellShip_Head = "Windows/SellShip/Head";
    public const string Windows_SellShip_SellShipMessage = "Windows/SellShip/SellShipMessage";
    public const string Windows_SellShip_CanNotSellShip = "Windows/SellShip/CanNotSellShip";
    public const string Windows_ExitGame_ApplySellShip = "Windows/ExitGame/ApplySellShip";

    /// <summary>
    /// Keys for the free gold reward message, the close-application prompt and the not-ready ad
    /// message.
    /// </summary>
    public const string Windows_FreeGoldNotificationWindow_RewardMessage = "Windows/FreeGoldNotificationWindow/RewardMessage";
    public const string Windows_CloseApplication_IsCloseGame = "Windows/CloseApplication/IsCloseGame";
    public const string Windows_CloseApplication_Close = "Windows/CloseApplication/Close";
    public const string Windows_ShowAdIsNotReady_MainMessage = "Windows/ShowAdIsNotReady/MainMessage";

    /// <summary>
    /// Reward window headers, with separate entries for the daily bonus and the ad reward.
    /// </summary>
    public const string Windows_RewardNotificationWindow_DailyBonusHeader = "Windows/RewardNotificationWindow/DailyBonusHeader";
    public const string Windows_RewardNotificationWindow_AdRewardHeader = "Windows/RewardNotificationWindow/AdRewardHeader";

    public const string Windows_RewardNotReadyWindow_RewardNotReady = "Windows/RewardNotReadyWindow/RewardNotReady";


    /// <summary>
    /// OverTexts_OK and OverTexts_Ok have paths that differ only in letter case, so they are two
    /// different strings.
    /// </summary>
    public const string OverTexts_Purchased = "OverTexts/Purchased";
    public const string OverTexts_Discard = "OverTexts/Discard";
    public const string OverTexts_OK = "OverTexts/OK";
    public const string OverTexts_Ok = "OverTexts/Ok";
    public const string OverTexts_Confirm = "OverTexts/Confirm";
    public const string OverTexts_Days = "OverTexts/Days";

    public const string ShipParts_MainWeapon = "ShipParts/MainWeapon";
    public const string ShipParts_SecondaryWeapon = "ShipParts/SecondaryWeapon";
    public const string ShipParts_Chassis = "ShipParts/Chassis";
    public const string ShipParts_Deck = "ShipParts/Deck";
    public const string ShipParts_Structure = "ShipParts/Structure";
    public const string ShipParts_Camouflage = "ShipParts/Camouflage";

    /// <summary>
    /// Each of these ends in a slash and is only a prefix. A caller joins it with a suffix, so
    /// Ships/ followed by a suffix X forms the key Ships/X.
    /// </summary>
    public const string ShipClasses = "ShipClasses/";
    public const string Ships = "Ships/";
    public const string ShipAbility = "ShipAbility/";
    public const string Chest = "Chest/";
    public const string StatsNames = "StatsNames/";
    public const string CaptainSkills = "CaptainSkills/";
    public const string OfferPacks = "OfferPacks/";

    /// <summary>
    /// Hint prefixes: headers and main texts sit in separate branches under Hints.
    /// </summary>
    public const string HintHeads = "Hints/Heads/";
    public const string HintMainTexts = "Hints/MainMessage/";

    /// <summary>
    /// Game loading failure keys, one per point where loading or connecting can fail.
    /// </summary>
    public const string GameLoading_FailedToLoadMatch = "GameLoading/FailedToLoadMatch";
    public const string GameLoading_FailedToJoinRoom = "GameLoading/FailedToJoinRoom";
    public const string GameLoading_JoinedWrongRoom = "GameLoading/JoinedWrongRoom";
    public const string GameLoading_KickedByMatchMaker = "GameLoading/KickedByMatchMaker";
    public const string GameLoading_NotConnectedToNetwork = "GameLoading/NotConnectedToNetwork";
    public const string GameLoading_NotConnectedToMatchMaker = "GameLoading/NotConnectedToMatchMaker";

    public const string GameLoading_NotConnectedToBackend = "GameLoading/NotConnectedToBackend";

    /// <summary>
    /// Time unit keys for days, hours and minutes.
    /// </summary>
    public const string Time_Days = "Time/Days";
    public const string Time_Hours = "Time/Hours";
    public const string Time_Minutes = "Time/Minutes";

    /// <summary>
    /// Ends in an underscore rather than a slash, so the appended suffix joins the last segment. A
    /// suffix of 7 gives LootNames/PremiumAccount_7.
    /// </summary>
    public const string LootNames_Premium = "LootNames/PremiumAccount_";

    /// <summary>
    /// Daily bonus notification keys for the header and the claim action.
    /// </summary>
    public const string Notifications_DailyBonus_Header = "Notifications/DailyBonus/Header";
    public const string Notifications_DailyBonus_ClaimReward = "Notifications/DailyBonus/ClaimReward";
}
