/*
 * Fills the end-of-battle screen from a BattleResult. It sets the victory or defeat banner, a
 * localized reason text, the damage and kill counts and the loot widget. It then lists the normal
 * and premium rewards from BattleRewardModule and shows one achievement badge per counter above
 * zero. RewardItemWidget is the row template for a single reward, and SetCurrency picks its icon.
 * The reward and achievement groups are cleared before they are filled, so calling SetResult again
 * replaces those rows instead of appending to them.
 */
using System.Collections.Generic;
using CommonProtocol;
using DraviBex.SharedLogic;
using DraviBex.SharedLogic.Modules;
using UnityEngine;
using UnityEngine.UI;
using Tools;
using System;

public class RewardItemWidget : MonoBehaviour
{
    public Image Icon;
    public Text RewardTypeText;
    public Text CountText;
    public Sprite Soft;
    public Sprite Hard;
    public Sprite Experience;

    public enum RewardType
    {
        None,
        Soft,
        Hard,
        Experience
    }

    /// <summary>
    /// None and any unlisted value leave the icon at whatever sprite the template already has.
    /// </summary>
    public void SetCurrency(RewardType rewardType)
    {
        switch(rewardType)
        {
            case RewardType.Soft:
                Icon.sprite = Soft;
                break;
            case RewardType.Hard:
                Icon.sprite = Hard;
                break;
            case RewardType.Experience:
                Icon.sprite = Experience;
                break;
        }
    }
}

public class VictoryDefeatPanel : SingletonBehaviour<VictoryDefeatPanel>
{
    public RewardItemWidget RewardTemplate;
    public RectTransform VictoryWidget;
    public RectTransform DefeatWidget;
    public Text ResultReasonText;
    public RectTransform RewardIncreaseWidget;
    public Text RewardIncreaseText;
    public Text DamageText;
    public Text KillsNameText;
    public Text KillsText;

    public LayoutGroup AchivmentsGroup;
    public LayoutGroup BaseRewardGroup;
    public LayoutGroup GoldRewardGroup;

    public BattleLootWidget BattleLootWidget;

    public void SetResult(BattleResult battleResult)
    {
        if (battleResult == null)
        {
            // The panel is left as it was when no result is given.
            Debug.LogError("No BattleResult provided");
            return;
        }

        var battleResultData = battleResult.BattleResultData;

        VictoryWidget.gameObject.SetActive(battleResultData.HasWin);
        DefeatWidget.gameObject.SetActive(!battleResultData.HasWin);

        // Only TeamFullyDefeated and PointsReached give different text for the winning and losing
        // side.
        ResultReasonText.text = GetEndGameReasonText(battleResult.EndGameReason, battleResult.BattleResultData.HasWin);

        // SetResult always hides the reward-increase widget.
        RewardIncreaseWidget.gameObject.SetActive(false);

        DamageText.text = Utils.ToSpacedString(battleResult.Damage);

        // The kill label and value are shown together only with at least one kill; with none, both
        // are hidden and KillsText is not updated.
        KillsNameText.gameObject.SetActive(battleResult.BattleResultData.Kills > 0);
        KillsText.gameObject.SetActive(battleResult.BattleResultData.Kills > 0);
        if (battleResult.BattleResultData.Kills > 0)
        {
            KillsText.text = Utils.ToSpacedString(battleResult.BattleResultData.Kills);
        }

        SetLoot(battleResultData);
        SetRewards(battleResultData);
        SetAchievements(battleResultData);
    }

    private void SetRewards(BattleResultData data)
    {
        // Reward lists come from the module's last battle reward rather than from the data
        // argument, which this method does not read.
        var reward = Backend.SharedLogic.GetModule<BattleRewardModule>();

        var rewardOnce = reward.LastBattleReward;
        FillBattleRewards(BaseRewardGroup.transform, rewardOnce);

        // The premium list goes into the gold group, filled the same way as the base list.
        var rewardPremium = reward.LastBattleRewardPremium; 
        FillBattleRewards(GoldRewardGroup.transform, rewardPremium);
    }

    /// <summary>
    /// One widget is added per reward item. Like the achievements, the group is cleared
    /// first, so calling this again replaces the widgets.
    /// </summary>
    private void FillBattleRewards(Transform host, List<InventoryItemData> rewards)
    {
        Utils.ClearChildren(host);

        foreach (var info in rewards)
        {
            var rewardItemWidget = Instantiate(RewardTemplate, host);

            // An ItemId outside the three cases keeps the initial key and RewardType.None, so its
            // row still appears with the template's icon and the count.
            var key = string.Empty;
            var rewardType = RewardItemWidget.RewardType.None;

            switch (info.ItemId)
            {
                case "currency_soft":
                    key = "Game/BattleResulPanel/Soft";
                    rewardType = RewardItemWidget.RewardType.Soft;
                    break;
                case "currency_hard":
                    key = "Game/BattleResulPanel/Gold";
                    rewardType = RewardItemWidget.RewardType.Hard;
                    break;
                case "experience":
                    key = "Game/BattleResulPanel/Experience";
                    rewardType = RewardItemWidget.RewardType.Experience;
                    break;
            }
            var text = new LocalizedString(key);
            rewardItemWidget.RewardTypeText.text = text.Value;
            // The count is filled for every row, whatever the item type.
            rewardItemWidget.CountText.text = Utils.ToSpacedString(info.Count);
            rewardItemWidget.SetCurrency(rewardType);
        }
    }

    private void SetAchievements(BattleResultData data)
    {
        Utils.ClearChildren(AchivmentsGroup.transform);

        // Maps each achievement type to its counter from the battle data; one prefab is looked up
        // per type.
        var achievementFields = new Dictionary<AchievementType, int>
        {
            { AchievementType.TurretHit, data.TurretHits },
            { AchievementType.TorpedoHit, data.TorpedoHits },
            { AchievementType.RocketHit, data.RocketHits },
            { AchievementType.Kill, data.Kills },
            { AchievementType.CapturePoint, data.CapturePoints },
            { AchievementType.AssistCapturePoint, data.HelpCapturePoints }
        };

        foreach (var achievementField in achievementFields)
        {
            // Counters of zero or below produce no badge.
            if (achievementField.Value <= 0)
                continue;

            var prefab = Caches.Achievements.Get(achievementField.Key);
            var instance = Instantiate(prefab, AchivmentsGroup.transform);

            // The count goes into the first child Text named TEXT_number; a prefab without one
            // shows its badge with no count.
            var text = Array.Find(instance.GetComponentsInChildren<Text>(), x => x.name == "TEXT_number");
            if (text != null)
            {
                // Three torpedo hits, for example, show as x3.
                text.text = "x" + achievementField.Value;
            }
        }
    }

    private void SetLoot(BattleResultData data)
    {
        BattleLootWidget.Rebuild();
    }

    private static string GetEndGameReasonText(EndGameReason endGameReason, bool victory)
    {
        // A reason not handled below keeps the initial key for its lookup.
        var textKey = string.Empty;
        switch (endGameReason)
        {
            case EndGameReason.TeamFullyDefeated:
                textKey = victory ? "Game/BattleResulPanel/EnemyTeamDefeated" : "Game/BattleResulPanel/YourTeamDefeated";
                break;
            case EndGameReason.TimeOut:
                // Time-out and player quit show the same text for both sides.
                textKey = "Game/BattleResulPanel/TimeIsUp";
                break;
            case EndGameReason.PointsReached:
                textKey = victory ? "Game/BattleResulPanel/WinByPoints" : "Game/BattleResulPanel/DefeatedByPoints";
                break;
            case EndGameReason.PlayerQuit:
                textKey = "Game/BattleResulPanel/Leave";
                break;
        }

        var text = new LocalizedString(textKey);

        return text.Value;
    }
}
